/*
 * Spawns falling flour sprites under this object in waves. While the loop runs, every half second
 * it creates 20 copies of a prefab along the top edge of powderRect; each starts transparent,
 * fades in as it drops, and is destroyed when its tween ends. StopAnimation ends only the wave
 * loop, so sprites already spawned still finish their fall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class FlourFall : MonoBehaviour {
    public Rect powderRect;
    public int sortingOrder=10;
    public string sortingLayerName="Default";
    public void ShowAnimation()
    {
        StartCoroutine("DoAnimation");
    }
    public void StopAnimation()
    {
        StopCoroutine("DoAnimation");
    }
    IEnumerator DoAnimation()
    {
        while (true)
        {
            for (int i = 0; i < 20; i++)
            {
                GameObject objItem = Instantiate(Resources.Load(AppConfigs.Product_Name+"/Prefab/FlourFall")) as GameObject;
                objItem.transform.SetParent(transform,false);
                // X is spread across powderRect's width, centred on powderRect.x. The integer
                // Random.Range(1, 10) yields 1 to 9, so Y starts 0.01 to 0.09 above powderRect.y.
                objItem.transform.localPosition = new Vector2(powderRect.x+Random.Range(-powderRect.width / 2, powderRect.width / 2), powderRect.y+Random.Range(1, 10) * 0.01f);
                var color = objItem.GetComponent<SpriteRenderer>().color;
                color.a = 0;
                objItem.GetComponent<SpriteRenderer>().color = color;
                objItem.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
                objItem.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;
                // Example: a rect height of 2, a sprite height of 0.2 and a random 0.2 give endY =
                // -2 + 0.2 + 0.2 = -1.6.
                float endY = -powderRect.size.y + objItem.GetComponent<SpriteRenderer>().bounds.size.y + Random.Range(0.1f, 0.3f);
                var sequence = DOTween.Sequence();
                sequence.Append(objItem.transform.DOLocalMoveY(endY, 0.6f));
                sequence.Join(objItem.GetComponent<SpriteRenderer>().DOFade(1f, 0.5f));
                sequence.OnComplete(delegate () { Destroy(objItem); });
                sequence.PrependInterval(Random.Range(1, 10) * 0.01f);
            }
            yield return new WaitForSeconds(0.5f);
        }
    }
}
