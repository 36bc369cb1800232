/*
 * Picks one of seven textures at random when the poster starts and applies it to every material on
 * PosterMesh whose name contains PosterPLain.
 */
using UnityEngine;

public class WallPosterScript : MonoBehaviour
{
    public MeshRenderer PosterMesh;

    public Texture Texture_1;
    public Texture Texture_2;
    public Texture Texture_3;
    public Texture Texture_4;
    public Texture Texture_5;
    public Texture Texture_6;
    public Texture Texture_7;

    // Start is called on the frame when a script is enabled just before
    // any of the Update methods is called the first time.
    private void Start()
    {
        // Integer Random.Range excludes 140, so values are 1–139: textures 1–6 each get 20 values
        // and Texture_7 gets the remaining 19 (121–139).
        int randomNum = Random.Range(1, 140);

        Texture tex = Texture_1;
        if (randomNum > 0 && randomNum <= 20)
        {
            tex = Texture_1;
        }
        if (randomNum > 20 && randomNum <= 40)
        {
            tex = Texture_2;
        }
        if (randomNum > 40 && randomNum <= 60)
        {
            tex = Texture_3;
        }
        if (randomNum > 60 && randomNum <= 80)
        {
            tex = Texture_4;
        }
        if (randomNum > 80 && randomNum <= 100)
        {
            tex = Texture_5;
        }
        if (randomNum > 100 && randomNum <= 120)
        {
            tex = Texture_6;
        }
        if (randomNum > 120)
        {
            tex = Texture_7;
        }

        // Materials without that substring keep their own texture.
        foreach (Material mat in PosterMesh.materials)
        {
            if (mat.name.Contains("PosterPLain"))
            {
                mat.mainTexture = tex;
            }
        }
    }
}
