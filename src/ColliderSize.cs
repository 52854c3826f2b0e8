/*
 * Grows a collider each time the object is enabled. Its scale resets to (1,0,0), then a
 * self-restarting coroutine adds 0.5 to Y and Z every 0.005 seconds. After six steps Y reaches 3
 * and the scale snaps back to (1,0,0).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ColliderSize : MonoBehaviour
{
 [SerializeField]
 Transform theCollider;
 float y;
 float z;
 Vector3 scaleCollider;

 private void OnEnable()
 {
  y = 0;
  z = 0;
  scaleCollider = new Vector3(1, 0, 0);
  theCollider.localScale = scaleCollider;
  StartCoroutine(GoBigger());
 }

 IEnumerator GoBigger()
 {
  yield return new WaitForSeconds(0.005f);
  y += 0.5f;
  z += 0.5f;
  scaleCollider = new Vector3(1, y,z);
  theCollider.localScale = scaleCollider;

  if (y < 3)
  {
   StartCoroutine(GoBigger());
  }
  else if(y>= 3)
  {
   scaleCollider = new Vector3(1, 0, 0);
   theCollider.localScale = scaleCollider;
  }
 }
}
