/*
 * Extension helpers that read parsed JSON as nested string-keyed dictionaries, plus a plain friend
 * record.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class Util
{
    public static IDictionary<string, object> ToDict(this object jsonObject)
    {
        return (IDictionary<string, object>)jsonObject;
    }

    public static string DeserializePictureURLObject(this object pictureObj)
    {
        // Expects a shape like {"data": {"url": "..."}}; a missing "data" key or a non-dictionary
        // value throws, while a missing "url" returns null.
        var picture = ToDict(ToDict(pictureObj)["data"]);
        object url;
        if (picture.TryGetValue("url", out url))
        {
            return (string)url;
        }
        return null;
    }
}

public class cFriend
{
    public string ID;
    public string Name;
    public int BestStep = 0;
    public string ImgUrl;
    public GameObject FriendObject;
}
