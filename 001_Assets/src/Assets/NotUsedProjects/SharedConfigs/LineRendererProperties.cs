/*
 * Holds serializable line-drawing settings: a material, plus start and end widths and colors.
 */
using UnityEngine;

[System.Serializable]
public class LineRendererProperties : object
{
    public Material material;
    public float startWidth;
    public float endWidth;
    public Color32 startColor;
    public Color32 endColor;
}
