/*
 * Converts colours between RGB and HSB with the hexcone formulas; RGB2HSB returns hue, saturation
 * and brightness in x, y and z, the same layout HSB2RGB reads back.
 */
using UnityEngine;

//! Conversions between RGB colours and HSB (hue, saturation, brightness; each 0..1).
public static class ColorTools
{
	public static Color HSB2RGB(Vector3 hsb)
	{
		float h6 = hsb.x * 6;
		float f = h6 - Mathf.Floor(h6);
		float v = hsb.z;
		float p = v * (1 - hsb.y);
		float q = v * (1 - hsb.y * f);
		float t = v * (1 - hsb.y * (1 - f));
		// A hue of 1 gives sector 6, which % 6 wraps to sector 0, so hues 0 and 1 both give red.
		switch (Mathf.FloorToInt(h6) % 6)
		{
			case 0: return new Color(v, t, p);
			case 1: return new Color(q, v, p);
			case 2: return new Color(p, v, t);
			case 3: return new Color(p, q, v);
			case 4: return new Color(t, p, v);
			default: return new Color(v, p, q);
		}
	}

	public static Vector3 RGB2HSB(Color c)
	{
		float max = Mathf.Max(c.r, Mathf.Max(c.g, c.b));
		float delta = max - Mathf.Min(c.r, Mathf.Min(c.g, c.b));
		float h = 0;
		if (delta > 0)
		{
			if (max == c.r)
				h = (c.g - c.b) / delta;
			else if (max == c.g)
				h = 2 + (c.b - c.r) / delta;
			else
				h = 4 + (c.r - c.g) / delta;
			h /= 6;
			if (h < 0)
				h += 1;
		}
		return new Vector3(h, max > 0 ? delta / max : 0, max);
	}
}
