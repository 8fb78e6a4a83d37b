// Stand-in for the ex2D plug-in (2D sprites, sprite fonts and sprite animations). Art is blank: an
// atlas holds sprite names, a sprite shows one of them, a font keeps its text, scale, colours and
// anchor, and its renderer's bounds grow with the text.
using System.Collections.Generic;
using UnityEngine;

public class exAtlas : ScriptableObject
{
    public List<string> spriteNames = new List<string>();

    /// <summary>-1 when the atlas holds no sprite of that name.</summary>
    public int GetIndexByName(string name) { return spriteNames.IndexOf(name); }
}

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class exPlane : MonoBehaviour
{
    public enum Anchor { TopLeft, TopCenter, TopRight, MidLeft, MidCenter, MidRight, BotLeft, BotCenter, BotRight }

    public Anchor anchor = Anchor.MidCenter;

    public MeshFilter meshFilter { get { return GetComponent<MeshFilter>(); } }
}

public class exSprite : exPlane
{
    public exAtlas atlas;
    public int index = -1;

    public exSpriteAnimation spanim { get { return GetComponent<exSpriteAnimation>(); } }

    /// <summary>The name of the sprite shown, or null.</summary>
    public string spriteName { get { return atlas != null && index >= 0 && index < atlas.spriteNames.Count ? atlas.spriteNames[index] : null; } }

    public void SetSprite(exAtlas atlas, int index)
    {
        this.atlas = atlas;
        this.index = index;
    }
}

public class exSpriteFont : exPlane, ITextSize
{
    private const float glyphWidth = 10f;
    private const float lineHeight = 16f;

    public string text = string.Empty;
    public Vector2 scale = new Vector2(1f, 1f);
    public Color botColor = Color.white;

    Vector2 ITextSize.TextSize { get { return TextMetrics.Measure(text, glyphWidth * scale.x, lineHeight * scale.y); } }

    /// <summary>The text is measured as it is, so there is no mesh to rebuild.</summary>
    public void ForceUpdateMesh(Mesh mesh) { }
}

public class exSpriteAnimation : MonoBehaviour
{
    /// <summary>Whether a clip plays; there is nothing to animate.</summary>
    public bool isPlaying;

    public void Play(string name) { isPlaying = true; }

    public void Stop() { isPlaying = false; }
}
