/*
 * Shows one timed buff icon: SetData stores the sprite name and index, loads the sprite, and
 * starts a timer coroutine. When the duration ends, the coroutine reports this entry and its index
 * back to the gameplay UI and destroys the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BuffList : MonoBehaviour
{
    [SerializeField]
    Image icon;
    string buffIconName;
    int index;
    public string GetBuffIconName()
    {
        return buffIconName;
    }

    public void SetData(string spriteName, float duration, int index)
    {
        // StartCoroutine fails on an inactive object, so an inactive entry skips the whole update,
        // including the stored name and index.
        if (gameObject.activeInHierarchy)
        {
            this.index = index;

            buffIconName = spriteName;
            icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(spriteName);
            StartCoroutine(DestroyBuff(duration));
        }
    }

    IEnumerator DestroyBuff(float duration)
    {
        if (gameObject.activeInHierarchy)
        {
            yield return new WaitForSeconds(duration);
            SingletonMonoBehaviour<UIManager>.Instance.GetGameplayUI.DestroyBuff(this,index);
            Destroy(gameObject);
        }
    }
}
