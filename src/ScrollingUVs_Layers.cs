/*
 * Scrolls a texture each frame by moving its offset on the shared material against
 * uvAnimationRate, so every renderer using that material scrolls together.
 */
using UnityEngine;

public class ScrollingUVs_Layers : MonoBehaviour
{
     public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
     public string textureName = "_MainTex";

     Vector2 uvOffset = Vector2.zero;

     void LateUpdate() 
     {
        uvOffset -= uvAnimationRate*Time.deltaTime;
        // Only x is bounded: with rate (1,0) the offset passes -5 after about five seconds and
        // snaps back to zero.
        if( uvOffset.x>5.0f || uvOffset.x<-5.0f)
        {
            uvOffset = Vector2.zero;
        }
        if( GetComponent<Renderer>().enabled )
        {
        	GetComponent<Renderer>().sharedMaterial.SetTextureOffset( textureName, uvOffset );
        }
     }
}
