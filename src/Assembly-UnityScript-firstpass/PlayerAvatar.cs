/*
 * Dresses and drives a player avatar model. ApplyPlayerData loads the jersey, hair and shoe assets
 * named in a PlayerData from Resources and assigns them, with the skin colour, to child objects
 * found by fixed names. It also caches the head, face and leg transforms that later calls reuse.
 * The Reload and Set methods then swap one asset at a time and write the new name back into the
 * same PlayerData, so ApplyPlayerData (or SetAppearance, for head and legs) must run before them.
 * Each frame the avatar copies the tracked player's position and facing, and advances an animation
 * clock that SetAnimation resets when it picks a face mesh.
 */
using System;
using UnityEngine;

[Serializable()]
public class PlayerAvatar : MonoBehaviour
{
    private Mesh hairStyle;
    private Material trikot;
    private Material hairMaterial;
    private Material shoeMaterial;
    private Transform head;
    private Transform face;
    private Transform leftLeg;
    private Transform rightLeg;
    public GameObject player;
    /// <summary>
    /// Tracks whether the renderers are shown, so DisableRenderer and EnableRenderer act only on a
    /// real change; Init sets it to true.
    /// </summary>
    private bool isActive;
    /// <summary>
    /// Face meshes are indexed by the AvatarAni value cast to int; with four slots, only values 0
    /// to 3 can be passed to SetAnimation.
    /// </summary>
    public Mesh[] faces = new Mesh[4];
    private AvatarAni anim;
    /// <summary>
    /// Seconds since the last SetAnimation call, counted without the game's time scale (see
    /// Update).
    /// </summary>
    private float aniTime;

    public virtual void Awake()
    {
        anim = AvatarAni.Idle;
    }

    public virtual void Init()
    {
        isActive = true;
    }

    public virtual void ApplyPlayerData(PlayerData d)
    {
        LoadResources(d);
        GetComponent<Renderer>().material = trikot;
        // The hierarchy must contain HeadBase/Head, Arms, LegLeft/FootLeft, LegRight/FootRight and
        // Head/hair; Transform.Find returns null for a missing name, and the next member access
        // then throws.
        head = transform.Find("HeadBase").Find("Head");
        // Setting a colour through Renderer.material gives this renderer its own material
        // instance, so the tint does not reach other objects that share the asset.
        transform.Find("Arms").GetComponent<Renderer>().material.color = d.skinColor;
        leftLeg = transform.Find("LegLeft");
        leftLeg.GetComponent<Renderer>().material.color = d.skinColor;
        leftLeg.Find("FootLeft").GetComponent<Renderer>().material = shoeMaterial;
        rightLeg = transform.Find("LegRight");
        rightLeg.GetComponent<Renderer>().material.color = d.skinColor;
        rightLeg.Find("FootRight").GetComponent<Renderer>().material = shoeMaterial;
        head.GetComponent<Renderer>().material.color = d.skinColor;
        (head.Find("hair").GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = hairStyle;
        head.Find("hair").GetComponent<Renderer>().material = hairMaterial;
        // Cached for SetAnimation, which swaps this object's mesh; only this method sets it.
        face = head.Find("Eyebros");
        anim = AvatarAni.Idle;
    }

    /// <summary>
    /// Uses the same child layout as ApplyPlayerData but takes ready assets; it leaves the jersey,
    /// the cached face and the stored asset fields as they are.
    /// </summary>
    public virtual void SetAppearance(Mesh hair, Material hairMat, Color skinColor, Material shoeMat)
    {
        head = transform.Find("HeadBase").Find("Head");
        transform.Find("Arms").GetComponent<Renderer>().material.color = skinColor;
        leftLeg = transform.Find("LegLeft");
        leftLeg.GetComponent<Renderer>().material.color = skinColor;
        leftLeg.Find("FootLeft").GetComponent<Renderer>().material = shoeMat;
        rightLeg = transform.Find("LegRight");
        rightLeg.GetComponent<Renderer>().material.color = skinColor;
        rightLeg.Find("FootRight").GetComponent<Renderer>().material = shoeMat;
        head.GetComponent<Renderer>().material.color = skinColor;
        (head.Find("hair").GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = hair;
        head.Find("hair").GetComponent<Renderer>().material = hairMat;
    }

    public virtual void LoadResources(PlayerData d)
    {
        // Each material and its texture share one name in their folder; for example, hairMatName
        // "hairBlond" loads both a Material and a Texture from "Hair/hairBlond", and the texture
        // becomes the material's main texture.
        trikot = (Material) Resources.Load("Trikots/" + d.trikotName, typeof(Material));
        hairStyle = (Mesh) Resources.Load("Hair/" + d.hairName, typeof(Mesh));
        hairMaterial = (Material) Resources.Load("Hair/" + d.hairMatName, typeof(Material));
        hairMaterial.mainTexture = (Texture) Resources.Load("Hair/" + d.hairMatName, typeof(Texture));
        shoeMaterial = (Material) Resources.Load("Shoes/" + d.shoeMatName, typeof(Material));
        shoeMaterial.mainTexture = (Texture) Resources.Load("Shoes/" + d.shoeMatName, typeof(Texture));
    }

    public virtual void Update()
    {
        if (player != null)
        {
            transform.position = player.transform.position;
            transform.forward = player.transform.forward;
        }
        // Dividing by timeScale undoes the scaling in deltaTime; for example, deltaTime 0.01 at
        // timeScale 0.5 adds 0.02, so the clock runs at real-time speed.
        aniTime += Time.deltaTime / Time.timeScale;
    }

    public virtual void SetAnimation(AvatarAni ani)
    {
        // Needs face cached by ApplyPlayerData; the clock restarts at 0 for each new animation.
        anim = ani;
        aniTime = 0;
        (face.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = faces[(int) ani];
    }

    public virtual AvatarAni GetAnimation()
    {
        return anim;
    }

    public virtual float GetAnimationTime()
    {
        return aniTime;
    }

    public virtual void DisableRenderer()
    {
        // The flag guard skips the child search on repeated calls; the WithoutCheck variants
        // bypass the guard and leave the flag unchanged.
        if (!isActive)
            return;
        isActive = false;
        // Collects renderers on this object and its active children, so the whole avatar is hidden
        // at once.
        object[] components = GetComponentsInChildren(typeof(Renderer));
        foreach (object component in components)
        {
            (component as Renderer).enabled = false;
        }
    }

    public virtual void DisableRendererWithoutCheck()
    {
        object[] components = GetComponentsInChildren(typeof(Renderer));
        foreach (object component in components)
        {
            (component as Renderer).enabled = false;
        }
    }

    public virtual void EnableRendererWithoutCheck()
    {
        object[] components = GetComponentsInChildren(typeof(Renderer));
        foreach (object component in components)
        {
            (component as Renderer).enabled = true;
        }
    }

    public virtual void EnableRenderer()
    {
        if (isActive)
            return;
        isActive = true;
        object[] components = GetComponentsInChildren(typeof(Renderer));
        foreach (object component in components)
        {
            (component as Renderer).enabled = true;
        }
    }

    public virtual void ReloadHair(string newStyle, PlayerData d)
    {
        // An unchanged name returns early, so the current mesh is not unloaded and reloaded;
        // otherwise the old asset is unloaded, d is updated, and the new mesh is loaded and
        // assigned to the cached head's hair.
        if (newStyle.Equals(d.hairName))
            return;
        Resources.UnloadAsset(hairStyle);
        d.hairName = newStyle;
        hairStyle = (Mesh) Resources.Load("Hair/" + d.hairName, typeof(Mesh));
        (head.Find("hair").GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = hairStyle;
    }

    public virtual void ReloadHairMaterial(string newMat, PlayerData d)
    {
        if (newMat.Equals(d.hairMatName))
            return;
        Resources.UnloadAsset(hairMaterial);
        d.hairMatName = newMat;
        hairMaterial = (Material) Resources.Load("Hair/" + d.hairMatName, typeof(Material));
        hairMaterial.mainTexture = (Texture) Resources.Load("Hair/" + d.hairMatName, typeof(Texture));
        head.Find("hair").GetComponent<Renderer>().material = hairMaterial;
    }

    public virtual void ReloadTrikot(string newTrikot, PlayerData d)
    {
        if (newTrikot.Equals(d.trikotName))
            return;
        Resources.UnloadAsset(trikot);
        d.trikotName = newTrikot;
        trikot = (Material) Resources.Load("Trikots/" + d.trikotName, typeof(Material));
        GetComponent<Renderer>().material = trikot;
    }

    public virtual void SetTrikot(Material newTrikot, string newName, PlayerData d)
    {
        Debug.Log("newName: " + newName);
        if (newName.Equals(d.trikotName))
            return;
        // Unlike ReloadTrikot, this takes an already loaded material and does not unload the
        // previous one.
        trikot = newTrikot;
        d.trikotName = newName;
        GetComponent<Renderer>().material = newTrikot;
    }

    public virtual void ReloadShoeMaterial(string newMat, PlayerData d)
    {
        if (newMat.Equals(d.shoeMatName))
            return;
        Resources.UnloadAsset(shoeMaterial);
        d.shoeMatName = newMat;
        shoeMaterial = (Material) Resources.Load("Shoes/" + d.shoeMatName, typeof(Material));
        shoeMaterial.mainTexture = (Texture) Resources.Load("Shoes/" + d.shoeMatName, typeof(Texture));
        // Relies on leftLeg and rightLeg being cached by ApplyPlayerData or SetAppearance.
        leftLeg.Find("FootLeft").GetComponent<Renderer>().material = shoeMaterial;
        rightLeg.Find("FootRight").GetComponent<Renderer>().material = shoeMaterial;
    }

    public virtual void SetSkinColor(Color c, PlayerData d)
    {
        // Looks up the arms and legs by name each time but uses the cached head; d is not
        // modified.
        transform.Find("Arms").GetComponent<Renderer>().material.color = c;
        transform.Find("LegLeft").GetComponent<Renderer>().material.color = c;
        transform.Find("LegRight").GetComponent<Renderer>().material.color = c;
        head.GetComponent<Renderer>().material.color = c;
    }

    public virtual Texture GetFlag()
    {
        // Needs trikot to have been set by ApplyPlayerData, ReloadTrikot or SetTrikot.
        return trikot.mainTexture;
    }
}
