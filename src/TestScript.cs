/*
 * Scene test component. On Start it parses two sample JSON strings with JsonUtility.
 * CreateBlurImage starts a coroutine that copies img's sprite at half scale and box-blurs it. The
 * coroutine then saves the result as a JPG in streaming assets, reloads that file and shows it in
 * imgBlur. LoadDB only starts the client database manager's Init.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using server;
using UnityEngine.UI;

public class TestScript : MonoBehaviour
{
    public Image img;
    public Image imgBlur;
    public Texture2D tex2d;
    public Texture tex;
    public string DBPath = string.Empty;

    //------------------------------------//

    private void Start()
    {
        // JsonUtility maps JSON keys to field names, so "code" and "msg" fill the matching
        // N_SkillResult fields.
        string test = "{\"code\":1,\"msg\":\"\",\"stats\":[],\"effects\":[{\"v\":3,\"s\":3,\"d\":3,\"sdi\":\"SD007\"}]}";
        string test2 = "{\"sid\":null,\"bt\":3,\"r\":1,\"its\":[{\"id\":\"IM174\",\"q\":10}]}";

		N_SkillResult nsr = new N_SkillResult();
		nsr = JsonUtility.FromJson<N_SkillResult>(test);

        N_BattleResult nbr = JsonUtility.FromJson<N_BattleResult>(test2);
        nbr.print();
	}

    //------------------------------------//
    public void CreateBlurImage()
    {
        // Running as a coroutine lets the work yield between steps instead of finishing in one
        // frame.
        StartCoroutine(_CreateBlurImage());
    }

    //------------------------------------//
    IEnumerator _CreateBlurImage()
    {
        // The JPG is written to this folder and then read back from it.
        DBPath = Application.streamingAssetsPath + "/";

        // The target texture is half the sprite rect on each axis, and the int cast truncates, so
        // a 201-pixel-wide rect gives 100.
        tex2d = new Texture2D((int) img.sprite.textureRect.width / 2, (int) img.sprite.textureRect.height / 2, TextureFormat.RGB24, true);
        Debug.Log(img.sprite.textureRect.width);
        Debug.Log(img.sprite.textureRect.height);
        Debug.Log(img.sprite.textureRect.center);
        // Center minus half the size gives the rect's lower-left corner inside the texture.
        int startX = (int)img.sprite.textureRect.center.x - (int)(img.sprite.textureRect.width / 2);
        int startY = (int)img.sprite.textureRect.center.y - (int)(img.sprite.textureRect.height / 2);
        int _X = startX + tex2d.width;
        int _Y = startY + tex2d.height;
        int pointerX = 0;
        int pointerY = 0;
        
        // pointerX grows with x and pointerY with y, so each target pixel reads the source at
        // twice its offset. For a rect at (0,0), target (10,5) reads source (20,10), which gives a
        // half-scale copy that skips every other pixel.
        for (int y = startY; y < _Y; y++)
        {
            for (int x = startX; x < _X; x++)
            {

                Color col = new Color();
                // GetPixel only works if the sprite's texture is marked readable in its import
                // settings.
                col = img.sprite.texture.GetPixel(x + pointerX, y + pointerY);
                tex2d.SetPixel(x - startX, y - startY, col);
                pointerX++;
            }

            pointerX = 0;
            pointerY++;
        }

        // Apply uploads the copied pixels, and the yield lets a fixed update pass before the blur
        // starts.
        tex2d.Apply();
        yield return new WaitForFixedUpdate();

        int counter = 0;
        for (int x = 0; x < tex2d.width; x++)
        {
            for (int y = 0; y < tex2d.height; y++)
            {
                float r = 0, g = 0, b = 0;
                int c = 0;
                // Averages a block of up to 10 by 10 pixels that starts at (x, y) and reaches
                // right and up, clipped at the edges. With width 100, the pixel at x = 97 covers
                // only 3 columns.
                for (int inX = x, g1 = 10; inX < x + g1 && inX < tex2d.width; inX++)
                {
                    for (int inY = y; inY < y + g1 && inY < tex2d.height; inY++)
                    {
                        Color blockPixel = tex2d.GetPixel(inX, inY);
                        r += blockPixel.r;
                        g += blockPixel.g;
                        b += blockPixel.b;
                        c++;
                        counter++;
                    }
                }
                
                // c is at least 1 because (x, y) itself is always inside the texture, so these
                // divisions never divide by zero.
                r /= c;
                g /= c;
                b /= c;

                // Each average overwrites the pixel in tex2d itself; there is no separate output
                // buffer.
                tex2d.SetPixel(x, y, new Color(r,g,b));
            }

            // counter sums the sampled pixels. Once a column pushes it past 100000, the coroutine
            // waits one fixed update and resets the count, which spreads the blur over several
            // frames.
            if(counter > 100000)
            {
                yield return new WaitForFixedUpdate();
                counter = 0;
            }
        }

        tex2d.Apply();

        byte[] jpgBytes = tex2d.EncodeToJPG();
        string fileName = DBPath + img.sprite.name + "-blur.jpg";
        // counter here holds only the samples since its last reset, not the total.
        Debug.Log("createBlurImage with total Loop (" + counter + "): " + fileName);
        yield return new WaitForFixedUpdate();
        File.WriteAllBytes(fileName, jpgBytes);

        WWW wwwTex = new WWW("file://" + fileName);
        yield return wwwTex;

        if (wwwTex.texture != null)
        {
            Debug.Log("textureLoaded : " + wwwTex.texture.width + " -- " + wwwTex.texture.height);
            // The sprite covers the whole loaded texture, with a centered pivot and 100 pixels per
            // unit.
            Sprite sp = Sprite.Create(wwwTex.texture, new Rect(0, 0, wwwTex.texture.width, wwwTex.texture.height), new Vector2(0.5f, 0.5f), 100f);
            imgBlur.sprite = sp;
        }
    }

    //------------------------------------//
    public void LoadDB()
    {
        X_Client.Instance.DatabaseManager.Init();
    }

	private void Update()
    {
        
    }
}
