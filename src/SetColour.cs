/*
 * Applies the colour scheme named in PlayerPrefs, "Gray" by default, by loading the material at
 * Resources path ColourSchemes/<scheme> and assigning it to whichever renderer this object has;
 * Set re-reads the preference on every call.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class SetColour : MonoBehaviour
{
    void Start()
    {
        if(!PlayerPrefs.HasKey("Scheme"))
        {
            PlayerPrefs.SetString("Scheme", "Gray");
        }
        Set();
    }

    public void Set()
    {
        // Tilemap
        if (GetComponent<TilemapCollider2D>() != null)
        {
            // The check is for a tilemap collider, but the material goes to the TilemapRenderer.
            // The checks run in order, so only the first matching component type gets styled.
            GetComponent<TilemapRenderer>().material = Resources.Load<Material>("ColourSchemes/" + PlayerPrefs.GetString("Scheme"));
        }
        // Image
        else if (GetComponent<UnityEngine.UI.Image>() != null)
        {
            GetComponent<UnityEngine.UI.Image>().material = Resources.Load<Material>("ColourSchemes/" + PlayerPrefs.GetString("Scheme"));
        }
        // Sprite
        else if (GetComponent<SpriteRenderer>() != null)
        {
            if (gameObject.CompareTag("Player"))
            {
                // A Player-tagged sprite also tints its LineRenderer with a colour read from the
                // scheme material.
                Color color = Resources.Load<Material>("ColourSchemes/" + PlayerPrefs.GetString("Scheme")).GetColor("Color_5a283450a9a141b1ac8619efac551ddc");
                GetComponent<LineRenderer>().startColor = color;
                GetComponent<LineRenderer>().endColor = color;
            }
            GetComponent<SpriteRenderer>().material = Resources.Load<Material>("ColourSchemes/" + PlayerPrefs.GetString("Scheme"));
        }
        // Camera
        else if (GetComponent<Camera>() != null)
        {
            GetComponent<Camera>().backgroundColor = Resources.Load<Material>("ColourSchemes/" + PlayerPrefs.GetString("Scheme")).GetColor("Color_59d88eeccb2a43cab90617caee73bd2e");
        }
    }
}
