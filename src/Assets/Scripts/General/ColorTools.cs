using UnityEngine;

//! Conversions between RGB colours and HSB (hue, saturation, brightness; each 0..1).
public static class ColorTools
{
	//! The colour of hsb = (hue, saturation, brightness), each in 0..1; alpha 1.
	public static Color HSB2RGB(Vector3 hsb)
	{
		float h = hsb.x - Mathf.Floor(hsb.x); // hue wraps around
		float s = Mathf.Clamp01(hsb.y);
		float v = Mathf.Clamp01(hsb.z);
		if (s <= 0)
			return new Color(v, v, v, 1);
		float h6 = h * 6;
		int sector = Mathf.FloorToInt(h6) % 6;
		float f = h6 - Mathf.Floor(h6);
		float p = v * (1 - s);
		float q = v * (1 - s * f);
		float t = v * (1 - s * (1 - f));
		switch (sector)
		{
			case 0: return new Color(v, t, p, 1);
			case 1: return new Color(q, v, p, 1);
			case 2: return new Color(p, v, t, 1);
			case 3: return new Color(p, q, v, 1);
			case 4: return new Color(t, p, v, 1);
			default: return new Color(v, p, q, 1);
		}
	}

	//! (hue, saturation, brightness) of the colour, each in 0..1 (hue in [0,1)).
	public static Vector3 RGB2HSB(Color c)
	{
		float r = Mathf.Clamp01(c.r);
		float g = Mathf.Clamp01(c.g);
		float b = Mathf.Clamp01(c.b);
		float max = Mathf.Max(r, Mathf.Max(g, b));
		float min = Mathf.Min(r, Mathf.Min(g, b));
		float delta = max - min;
		float h = 0;
		float s = max > 0 ? delta / max : 0;
		if (delta > 0)
		{
			if (max == r)
				h = (g - b) / delta;
			else if (max == g)
				h = 2 + (b - r) / delta;
			else
				h = 4 + (r - g) / delta;
			h /= 6;
			if (h < 0)
				h += 1;
			if (h >= 1)
				h -= 1;
		}
		return new Vector3(h, s, max);
	}
}
