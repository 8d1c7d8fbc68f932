/*
 * Turns textures into full-size sprites with a centred pivot and 100 pixels per unit. Textures
 * come either synchronously from Resources.Load or, in the coroutines, through WWW from a path
 * built by prefixing url with a FileUtil root. The three LoadTexture coroutines differ in where
 * the result goes: a SpriteRenderer on the given object, a UI Image, or a callback. They must be
 * run with StartCoroutine. The Resources branch finishes without yielding, while the file branches
 * wait for the request, fill the target only on success, and dispose the request afterwards.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using UnityEngine.UI;

//目前只考虑后续unity的打包平台

public class SpriteLoader : UnityEngine.Object
{
    public enum ResourceType
    {
        Resources,
        StreamingAssets,
        PersistentDataPath,
    }

    /// <summary>
    /// Each call creates a new Sprite covering the whole texture, or returns null when nothing at
    /// url loads as a Texture2D.
    /// </summary>
    static public Sprite LoadSprite(string url)
    {
        Texture2D texture = UnityEngine.Resources.Load<Texture2D>(url);

        if (texture)
        {
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100);
        }
        else
        {
            return null;
        }
    }

    static public IEnumerator LoadTexture(ResourceType type, string url, GameObject gameObject, Action callBack = null)
    {
        // Returns without loading or calling back if the object has no SpriteRenderer.
        SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        if (spriteRenderer == null)
        {
            yield break;
        }

        

        if (type == ResourceType.Resources)
        {
            Texture2D texture = UnityEngine.Resources.Load<Texture2D>(url);

            // A missing texture leaves the current sprite unchanged but still invokes the
            // callback.
            if (texture)
            {
                spriteRenderer.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100);
            }

            if (callBack != null)
            {
                callBack();
            }

            yield break;
        }
        else if (type == ResourceType.StreamingAssets
            || type == ResourceType.PersistentDataPath)
        {
            string path;
            if (type == ResourceType.StreamingAssets)
            {
                // Plain string concatenation, so url must supply any separator the root lacks.
                path = FileUtil.streamingAssetPath + url;
            }
            else
            {
                path = FileUtil.persistentDataPath + url;
            }

            WWW www = new WWW(path);

            // Suspends the coroutine until the request finishes.
            yield return www;

            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                Texture2D _tex = www.textureNonReadable;

                spriteRenderer.sprite = Sprite.Create(_tex, new Rect(0, 0, _tex.width, _tex.height), Vector2.one * 0.5f, 100);
            }

            // Called on failure too, so the callback cannot tell whether the sprite changed.
            if (callBack != null)
            {
                callBack();
            }

            www.Dispose();
        }
    }

    //图片用来显示的，
    static public IEnumerator LoadTexture(ResourceType type, string url, Image iamge, Action callBack = null)
    {
        if (type == ResourceType.Resources)
        {
            Texture2D texture = UnityEngine.Resources.Load<Texture2D>(url);

            if (texture)
            {
                // Unlike the file branch, this branch does not destroy the previous sprite.
                iamge.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100);
            }

            if (callBack != null)
            {
                callBack();
            }

            yield break;
        }
        else if (type == ResourceType.StreamingAssets
            || type == ResourceType.PersistentDataPath)
        {
            string path;
            if (type == ResourceType.StreamingAssets)
            {
                path = FileUtil.streamingAssetPath + url;
            }
            else
            {
                path = FileUtil.persistentDataPath + url;
            }

            WWW www = new WWW(path);

            yield return www;

            if (www.isDone && string.IsNullOrEmpty(www.error))
            {

                // Destroys the old sprite and its texture immediately before assigning the new
                // one. This happens only on success, so a failed load keeps the old sprite.
                if (iamge.sprite && iamge.sprite.texture)
                {
                    UnityEngine.Object.DestroyImmediate(iamge.sprite.texture, false);
                    UnityEngine.Object.DestroyImmediate(iamge.sprite, false);
                }
                
                
                Texture2D texture2d = www.textureNonReadable;


                iamge.sprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), Vector2.one * 0.5f, 100);
            }

            if (callBack != null)
            {
                callBack();
            }

            www.Dispose();
        }
    }

    /// <summary>
    /// The callback gets null when nothing is found at url or the request fails.
    /// </summary>
    static public IEnumerator LoadTexture(ResourceType type, string url, Action<Texture2D> callBack = null)
    {
        if (type == ResourceType.Resources)
        {
            // No sprite is made here; the caller receives the raw texture.
            Texture2D texture = UnityEngine.Resources.Load<Texture2D>(url);

            if (callBack != null)
            {
                callBack(texture);
            }

            yield break;
        }
        else if (type == ResourceType.StreamingAssets
            || type == ResourceType.PersistentDataPath)
        {
            string path;
            if (type == ResourceType.StreamingAssets)
            {
                path = FileUtil.streamingAssetPath + url;
            }
            else
            {
                path = FileUtil.persistentDataPath + url;
            }

            WWW www = new WWW(path);

            yield return www;

            if (www.isDone)
            {
                Texture2D texture = string.IsNullOrEmpty(www.error) ? www.textureNonReadable : null;


                if (callBack != null)
                {
                    callBack(texture);
                }
            }

            www.Dispose();
        }
    }
}
