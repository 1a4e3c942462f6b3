/*
 * Lazily created singleton; sprites come from Resources under Texture/, and LoadText reads .text
 * on the result, so a missing asset raises a NullReferenceException.
 */
using UnityEngine;

/// <summary>
/// Loads art and text from Resources.
/// </summary>
public class AssetManager
{
    private static AssetManager instance;

    public static AssetManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AssetManager();
            }
            return instance;
        }
    }

    public Sprite LoadSprite(string name)
    {
        return Resources.Load<Sprite>("Texture/" + name);
    }

    public string LoadText(string name)
    {
        return Resources.Load<TextAsset>(name).text;
    }
}
