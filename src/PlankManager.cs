/*
 * Builds a vertical list of planks for ChildInfo records under a UIScrollView, puts a border
 * widget between neighbouring planks, tracks a single selected plank, and loads avatar textures
 * for the planks. SetChildren clears the list and then adds each child in order. Plank selection
 * comes from clicks that the planks report back. Avatar requests go through a memory cache keyed
 * by full URL, then a file cache in the temporary cache folder, and only then to the network. A
 * request map makes callers that ask for the same URL share one download.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Assets.Common.IKP.Scripts;
using UnityEngine;

public class PlankManager: MonoBehaviour
{
    /// <summary>
    /// Border widgets get this NGUI depth.
    /// </summary>
    private const int borderDepth = 2;
    public MainIKP mainIkp;
    public PlankLogic plankPrefab;
    public GameObject PlankBorderPrefab;
    public String CircleMaleTexture;
    public String CircleFemaleTexture;
    public String SelectedPlankTexture;
    public String BasicPlankTexture;
    public Color ColorMale;
    public Color ColorFemale;

    private PlankLogic selectedPlank;

    private List<PlankLogic> planks = new List<PlankLogic> ();
    private Dictionary<string, Texture2D> textureCache = new Dictionary<string, Texture2D>();
    private Dictionary<string, Coroutine> requestCache = new Dictionary<string, Coroutine>();

    private int plankCount;
    /// <summary>
    /// Vertical spacing in local units between consecutive planks.
    /// </summary>
    public int height = 174;

    public void Clear()
    {
        // The child count is read once at the start. Destroy only takes effect at the end of the
        // frame, so each child is detached first. Without that, GetChild(0) would return the same
        // child on every pass.
        for (int childCount = transform.childCount, i = 0; i < childCount; i++)
        {
            Transform t = transform.GetChild(0);
            t.parent = null;
            Destroy(t.gameObject);
        }

        plankCount = 0;
        selectedPlank = null;
        planks.Clear ();
    }

    public void Select()
    {
        // A plank must already be selected, because selectedPlank is read without a null check.
        mainIkp.Select (selectedPlank.Child);
    }

    public void AddChild(ChildInfo child)
    {
        // A border comes before every plank except the first, so n planks get n - 1 borders.
        if (plankCount > 0)
        {
            addBorder();
        }
        AddPlank(child);
        gameObject.GetComponent<UIScrollView>().ResetPosition();    
    }

    private void addBorder()
    {
        GameObject plankBorder = Instantiate(PlankBorderPrefab) as GameObject;
        plankBorder.transform.parent = transform;
        plankBorder.transform.localScale = new Vector3(1f, 1f, 1f);
        // Places the border halfway between the previous plank and the next one. With height 174
        // and one plank already added, the border goes to -174 - 87 = -261 and the new plank to
        // -348.
        plankBorder.transform.localPosition = new Vector3(0f, 0 - plankCount * this.height - (this.height/2));
        plankBorder.GetComponent<UIDragScrollView>().scrollView = GetComponent<UIScrollView> ();
        plankBorder.GetComponent<UIWidget>().depth = borderDepth;
    }

    private void AddPlank(ChildInfo child)
    {
        // The counter goes up before the position is computed, so the first plank sits at -height,
        // not at 0.
        plankCount ++;
        PlankLogic plank = Instantiate(plankPrefab) as PlankLogic;
        plank.name = "child" + child.id;
        plank.plankManager = this;
        plank.SetChild(child);
        plank.transform.parent = transform;
        plank.transform.localScale = new Vector3(1f, 1f, 1f);
		plank.transform.localPosition = new Vector3(0f, 0 - plankCount * this.height);
        plank.GetComponent<UIDragScrollView> ().scrollView = GetComponent<UIScrollView> ();
        planks.Add (plank);
    }

    public void SelectElement(int index)
    {
        // The index must be valid for planks. Selecting deselects the old plank first, so only one
        // plank shows as selected.
        PlankLogic plank = planks [index];

        if (selectedPlank != null)
        {
            selectedPlank.SetSelected (false);
        }
        selectedPlank = plank;
        selectedPlank.SetSelected (true);
    }

    public void ClickOnPlank(PlankLogic plankLogic, ChildInfo child)
    {
        // plankLogic must be a plank that was added here. Otherwise IndexOf returns -1 and
        // SelectElement fails.
        int index = planks.IndexOf (plankLogic);
        SelectElement (index);
    }

    public void SetChildren(ChildInfo[] children)
    {
        Clear ();
        foreach (ChildInfo child in children)
        {
            AddChild(child);
        }
    }

    private void OnDisable()
    {
        // Deactivation stops the loads, so none of them is waited on any more.
        requestCache.Clear();
    }

    public void GetAvatar(string url, Action<Texture2D> applyAvatar)
    {
        StartCoroutine(LoadAvatarCoroutine(url, applyAvatar));
    }

    private IEnumerator LoadAvatarCoroutine(string url, Action<Texture2D> applyAvatar)
    {
        string fullUrl = IKP.Instance.GetFullUrl(url);
        // The memory cache is checked first. On a hit, the avatar is applied in the same pass
        // without waiting.
        if (!textureCache.ContainsKey(fullUrl))
        {
            Coroutine load;
            if (!requestCache.TryGetValue(fullUrl, out load))
            {
                // The first caller for a URL starts the load and records it, so later callers for
                // that URL wait instead of downloading it again.
                load = StartCoroutine (LoadTextureCoroutine (fullUrl));
                requestCache.Add (fullUrl, load);
                yield return load;
            }
            else
            {
                // Only one coroutine may wait on another, so later callers wait for the first to finish.
                while (requestCache.ContainsKey (fullUrl))
                    yield return null;
            }
        }

        Texture2D texture;
        // If the load failed or the image did not decode, applyAvatar is never called.
        if (textureCache.TryGetValue(fullUrl, out texture))
        {
            applyAvatar(texture);
        }

        // Removing the entry ends the waiting loop of later callers. Removing a key that is not
        // present does nothing.
        requestCache.Remove(fullUrl);
    }

    private IEnumerator LoadTextureCoroutine (string url)
    {
        HTTP.Request request = new HTTP.Request("GET", url);
        string cachedFileName = RequestToName(request);
        // The file cache comes before the network. A missing or unreadable file gives null, which
        // leads to a download.
        byte[] bytes = GetBytesFromCache(cachedFileName);
        if (bytes == null)
        {
            request.Send ();
            // Polls the request once per frame until it finishes.
            while (!request.isDone)
                yield return null;
            if (request.exception == null)
            {
                bytes = request.response.Bytes;
                if (bytes != null)
                {
                    SaveBytesToCache(cachedFileName, bytes);
                }
            }
            else
            {
                Debug.LogException (request.exception);
            }
        }

        if (bytes != null)
        {
            // The 1x1 size is only a placeholder, because LoadImage resizes the texture to the
            // decoded image.
            var tex = new Texture2D(1, 1);
            tex.name = Path.GetFileNameWithoutExtension(url);
            if (tex.LoadImage (bytes))
            {
                textureCache.Add(url, tex);
            }
        }
    }

    private void SaveBytesToCache(string fileName, byte[] bytes)
    {
        // Write failures are only logged, so the texture still loads from the downloaded bytes.
        string path = Application.temporaryCachePath + "/" + fileName;
        try
        {
            File.WriteAllBytes(path, bytes);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private byte[] GetBytesFromCache(string fileName)
    {
        string path = Application.temporaryCachePath + "/" + fileName;
        if (File.Exists(path))
        {
            try
            {
                return File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
        return null;
    }

    private string RequestToName(HTTP.Request request)
    {
        // Uri.LocalPath leaves out the host and the query. Slashes are swapped for underscores, so
        // "/img/a.png" becomes "_img_a.png".
        string localPath = request.uri.LocalPath;
        string postFix = localPath.Replace("/", "_");
        StringBuilder stringBuilder = new StringBuilder ();
        HTTP.Headers headers = request.headers;
        foreach (var key in headers.Keys)
        {
            stringBuilder.Append (key);
            List<string> list = headers.GetAll (key);
            if (list != null)
            {
                foreach (var str in list)
                {
                    stringBuilder.Append (str);
                }
            }
        }
        // Hashes the header keys and values joined together, then reads the first four bytes of
        // the MD5 digest as an Int32. The result can be negative.
        string hash = BitConverter.ToInt32 (System.Security.Cryptography.MD5.Create ().ComputeHash (Encoding.UTF8.GetBytes (stringBuilder.ToString ())), 0).ToString ();
        stringBuilder.Length = 0;
        stringBuilder.Append (hash);
        stringBuilder.Append (".");
        // The name has the form "<hash>.<path>", with "empty" standing in for an empty path.
        if (string.IsNullOrEmpty (postFix))
        {
            stringBuilder.Append ("empty");
        }
        else
        {
            stringBuilder.Append (postFix);
        }
        return stringBuilder.ToString ();
    }
}
