using UnityEngine;

/// <summary>
/// The current theme's tile sprites; a tile's keyIndex picks its sprite.
/// </summary>
public class Theme : MonoBehaviour
{
    public static Theme Instance;

    public Sprite[] sprites;

    private void Awake()
    {
        Instance = this;
    }

    public Sprite GetSprite(int index)
    {
        return sprites[index];
    }

    public int GetTotalItemOfThemeCurrent()
    {
        return sprites.Length;
    }

    private void OnDestroy()
    {
        Instance = null;
    }
}
