/*
 * While the game is Playing, shows this arrow only when the target is outside the camera's 0..1
 * viewport range on the axis selected by mode. It then places the arrow near the matching screen
 * edge and aims it at the target. The renderer is hidden at the start of each frame, so the arrow
 * disappears as soon as the target is back in view or play stops.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayerArrow : MonoBehaviour 
{
	//object to point to
	public Transform target;
	public Camera cameraToUse;

	public float yOffset = 0.5f;
	//distance from camera
	public float zOffset = 8.5f;

	public ArrowMode mode = ArrowMode.X;


	
    // Update is called once per frame
    public virtual void Update ()
    {	
		//point towards target

		if(target == null) return;

		GetComponent<Renderer>().enabled = false;

			if(ManagerBaseClass.manager.GetState() == GameState.Playing)
        {
			float viewportPos = 0.5f;
			if(mode == ArrowMode.X || mode == ArrowMode.negX) viewportPos = cameraToUse.WorldToViewportPoint(target.position).x;
			if(mode == ArrowMode.Y || mode == ArrowMode.negY) viewportPos = cameraToUse.WorldToViewportPoint(target.position).y;
			if(mode == ArrowMode.Z || mode == ArrowMode.negZ) viewportPos = cameraToUse.WorldToViewportPoint(target.position).z;

			// Outside 0..1 means off-screen on the chosen axis.
			if(viewportPos < 0 || viewportPos > 1)
			  {   
					GetComponent<Renderer>().enabled = true;

					Vector3 screenSide = target.position - cameraToUse.transform.position;
	      
					switch(mode)
					{
						case ArrowMode.X:
							// The edge position is 0.5 ± 0.4, so 0.9 or 0.1. Every mode takes the
							// sign from the x offset between the target and the camera. For
							// example, a target to the right in X mode gives 0.9.
							transform.position = cameraToUse.ViewportToWorldPoint(new Vector3(0.5f + Mathf.Sign(screenSide.x) * 0.4f,  yOffset, zOffset));
							break;
						case ArrowMode.negX:
							transform.position = cameraToUse.ViewportToWorldPoint(new Vector3(0.5f - Mathf.Sign(screenSide.x) * 0.4f,  yOffset, zOffset));
							break;
						case ArrowMode.Y:
	                		transform.position = cameraToUse.ViewportToWorldPoint(new Vector3( yOffset, 0.5f + Mathf.Sign(screenSide.x) * 0.4f, zOffset));
							break;
						case ArrowMode.negY:
	                		transform.position = cameraToUse.ViewportToWorldPoint(new Vector3( yOffset, 0.5f - Mathf.Sign(screenSide.x) * 0.4f, zOffset));
							break;
						case ArrowMode.Z:
	                		transform.position = cameraToUse.ViewportToWorldPoint(new Vector3( yOffset, zOffset, 0.5f + Mathf.Sign(screenSide.x) * 0.4f));
							break;
						case ArrowMode.negZ:
	                		transform.position = cameraToUse.ViewportToWorldPoint(new Vector3( yOffset, zOffset, 0.5f - Mathf.Sign(screenSide.x) * 0.4f));
							break;
					}

					// The arrow points from its edge position toward the target.
					transform.forward = (target.position - transform.position).normalized;
		  }
 
        }

    }
}
