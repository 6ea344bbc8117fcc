/*
 * Stores a color as hue, saturation, brightness and alpha, each normally 0..1, and converts to and
 * from Unity Color. Lerp blends two of them with hue taken around the color wheel.
 */
using UnityEngine;

[System.Serializable]
public struct HSBColor
{
  public float h;
  public float s;
  public float b;
  public float a;
  
  public HSBColor(float h, float s, float b, float a)
  {
    this.h = h;
    this.s = s;
    this.b = b;
    this.a = a;
  }
  
  public HSBColor(float h, float s, float b)
  {
    this.h = h;
    this.s = s;
    this.b = b;
    this.a = 1f;
  }
  
  public HSBColor( Color col )
  {
    HSBColor temp = FromColor(col);
    h = temp.h;
    s = temp.s;
    b = temp.b;
    a = temp.a;
  }

  /// <summary>
  /// Black (max &lt;= 0) returns h, s and b as zero and keeps alpha. Otherwise the largest channel
  /// picks the 60-degree hue sector. For example, pure green (0,1,0) gives (0-0)/1*60+120 = 120
  /// degrees, stored as 1/3.
  /// </summary>
  public static HSBColor FromColor( Color color ) {
    HSBColor ret = new HSBColor(0f, 0f, 0f, color.a);

    float r = color.r;
    float g = color.g;
    float b = color.b;

    float max = Mathf.Max(r, Mathf.Max(g, b));
    
    if (max <= 0) {
      return ret;
    }

    float min = Mathf.Min(r, Mathf.Min(g, b));
    float dif = max - min;
    
    // Greys (max == min) get hue 0, and dif = 0 makes their saturation 0.
    if (max > min ) {
      if (g == max) {
        ret.h = (b - r) / dif * 60f + 120f;
      }
      else if (b == max) {
        ret.h = (r - g) / dif * 60f + 240f;
      }
      else if (b > g) {
        ret.h = (g - b) / dif * 60f + 360f;
      }
      else {
        ret.h = (g - b) / dif * 60f;
      }
      if (ret.h < 0) {
        ret.h = ret.h + 360f;
      }
    }
    else {
      ret.h = 0;
    }

    ret.h *= 1f/360f;
    ret.s = (dif / max) * 1f;
    ret.b = max;

    return ret;
  }

  /// <summary>
  /// Inverse of FromColor. Zero saturation gives a grey at b; otherwise the hue picks a sector. For
  /// example, h = 1/3 is 120 degrees, which lands in the h &lt; 180 branch and gives pure green
  /// when s = b = 1. A hue above 360 degrees gives black.
  /// </summary>
  public static Color ToColor(HSBColor hsbColor)
  {
    float r = hsbColor.b;
    float g = hsbColor.b;
    float b = hsbColor.b;
    if (hsbColor.s != 0) 
    {
      float max = hsbColor.b;
      float dif = hsbColor.b * hsbColor.s;
      float min = hsbColor.b - dif;
        
      float h = hsbColor.h * 360f;

      if (h < 60f) {
        r = max;
        g = h * dif / 60f + min;
        b = min;
      }
      else if (h < 120) {
        r = -(h - 120f) * dif / 60f + min;
        g = max;
        b = min;
      }
      else if (h < 180f) {
        r = min;
        g = max;
        b = (h - 120f) * dif / 60f + min;
      }
      else if (h < 240f) {
        r = min;
        g = -(h - 240f) * dif / 60f + min;
        b = max;
      }
      else if (h < 300f) {
        r = (h - 240f) * dif / 60f + min;
        g = min;
        b = max;
      }
      else if (h <= 360f) {
        r = max;
        g = min;
        b = -(h - 360f) * dif / 60 + min;
      }
      else {
        r = 0;
        g = 0;
        b = 0;
      }
    }
    
    return new Color(Mathf.Clamp01(r),Mathf.Clamp01(g),Mathf.Clamp01(b),hsbColor.a);
  }
    
  public Color ToColor()
  {
    return ToColor(this);
  }
    
  /// <summary>
  /// Alpha is left out of the text.
  /// </summary>
  public override string ToString()
  {
    return "H:" + h + " S:" + s + " B:" + b;
  }
  
  /// <summary>
  /// LerpAngle takes the shorter way round the wheel, so hues 0.9 and 0.1 (324 and 36 degrees) meet
  /// at 360 when t = 0.5, which is returned as 1.0. The loops keep the result within 0..360 before
  /// rescaling.
  /// </summary>
  public static HSBColor Lerp(HSBColor a, HSBColor b, float t)
  {
     float h1 = Mathf.LerpAngle(a.h * 360, b.h * 360, t);
     while (h1 < 0) h1 += 360;
     while (h1 > 360) h1 -= 360;

     return new HSBColor(
       h1 / 360, 
       Mathf.Lerp(a.s, b.s, t),
       Mathf.Lerp(a.b, b.b, t),
       Mathf.Lerp(a.a, b.a, t)
       );
     
  }
}
