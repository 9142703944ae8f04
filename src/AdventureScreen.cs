using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One page of an adventure: its text and the choices under it. The picture is loaded from
/// Resources "AdventureImages/imageId" only while the screen shows.
/// </summary>
public class AdventureScreen
{
    public const string imagePath = "AdventureImages/";

    public int id;
    public string title;
    public string text;
    public string imageId;
    public Texture image;
    public List<AdventureChoice> choices = new List<AdventureChoice>();

    public void LoadImage()
    {
        if (!string.IsNullOrEmpty(imageId))
        {
            image = Resources.Load<Texture>(imagePath + imageId);
        }
    }

    public void ReleaseImage()
    {
        if (image != null)
        {
            Resources.UnloadAsset(image);
            image = null;
        }
    }
}
