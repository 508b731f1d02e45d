// Stand-in for the Vectrosity line-drawing package (a renderer, not rebuilt here). A line keeps the
// points array it is given, as the package does: the game changes that array, then calls Draw.
// MakeEllipse and MakeCurve fill it with real geometry; Draw records a copy of the points, which
// the host lists. Each line lives on a GameObject, so a level load removes it, as in Unity.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
}

public enum LineType
{
    Continuous
}

public class VectorLine
{
    private static List<VectorLine> lines = new List<VectorLine>();

    private GameObject vectorObject;
    private Vector2[] points;
    private Vector2[] drawn;

    public Material material;
    public float lineWidth;
    public Color color = Color.white;

    public VectorLine(string name, Vector2[] points, Color color, Material material, float width)
        : this(name, points, material, width, LineType.Continuous)
    {
        this.color = color;
    }

    public VectorLine(string name, Vector2[] points, Material material, float width, LineType lineType)
    {
        vectorObject = new GameObject(name);
        this.points = points;
        this.material = material;
        lineWidth = width;
        lines.RemoveAll(l => !l.vectorObject);
        lines.Add(this);
    }

    public string name { get { return vectorObject.name; } }

    /// <summary>The drawn copy of the points, or null if the line was never drawn.</summary>
    public Vector2[] DrawnPoints { get { return drawn; } }

    /// <summary>Lines that are drawn and not destroyed, oldest first.</summary>
    public static List<VectorLine> Drawn
    {
        get { return lines.FindAll(l => l.vectorObject && l.drawn != null); }
    }

    public static void SetCamera(Camera camera)
    {
    }

    public static void Destroy(ref VectorLine line)
    {
        if (line != null)
            Object.Destroy(line.vectorObject);
        line = null;
    }

    public void SetColor(Color color)
    {
        this.color = color;
    }

    public void SetTextureScale(float textureScale, float offset)
    {
    }

    public void Draw()
    {
        drawn = (Vector2[])points.Clone();
    }

    /// <summary>Fills the whole array with a closed ellipse: first and last points meet.</summary>
    public void MakeEllipse(Vector2 origin, float xRadius, float yRadius)
    {
        int segments = points.Length - 1;
        for (int i = 0; i <= segments; i++)
        {
            double angle = 2.0 * System.Math.PI * i / segments;
            points[i] = new Vector2(origin.x + xRadius * (float)System.Math.Cos(angle), origin.y + yRadius * (float)System.Math.Sin(angle));
        }
    }

    /// <summary>A cubic Bezier from anchor1 to anchor2, pulled by control1 and control2, in segments + 1 points.</summary>
    public void MakeCurve(Vector2 anchor1, Vector2 control1, Vector2 anchor2, Vector2 control2, int segments)
    {
        for (int i = 0; i <= segments && i < points.Length; i++)
        {
            float t = (float)i / segments;
            float u = 1f - t;
            points[i] = anchor1 * (u * u * u) + control1 * (3f * u * u * t) + control2 * (3f * u * t * t) + anchor2 * (t * t * t);
        }
    }
}
