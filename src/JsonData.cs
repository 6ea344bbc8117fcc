/*
 * Defines serializable game pack list data and converts it to and from JSON with Unity's
 * JsonUtility. After parsing, ToData calls UpdateValue on any of the four data types, and before
 * serializing, ToJson calls UpdateJson. Each container passes the call down the tree: from the
 * list to every pack and multi-pack, and from a pack to its android and ios device data.
 * SaveEditFile serializes with pretty printing and writes the result to a text file.
 */
using System;
using System.Reflection;
using System.IO;

using UnityEngine;

[Serializable]
public class Json_GamePackListData {
    public int jsonVersion = 1;
    public DateTime update = new DateTime(System.DateTime.Parse ("2016/02/05 17:45:00"));
    public Json_GamePackData[] gamepackList;
    public Json_GamePackMultiData[] multipackList;

    /// <summary>
    /// A missing array is skipped, so a list holding only packs or only multi-packs still updates.
    /// </summary>
    public void UpdateJson() {
        if (gamepackList != null) {
            for (int i=0; i<gamepackList.Length; i++) {
                gamepackList [i].UpdateJson ();
            }
        }
        if (multipackList != null) {
            for (int i=0; i<multipackList.Length; i++) {
                multipackList [i].UpdateJson ();
            }
        }
    }

    public void UpdateValue() {
        if (gamepackList != null) {
            for (int i=0; i<gamepackList.Length; i++) {
                gamepackList [i].UpdateValue ();
            }
        }
        if (multipackList != null) {
            for (int i=0; i<multipackList.Length; i++) {
                multipackList [i].UpdateValue ();
            }
        }
    }
}

[Serializable]
public class Json_GamePackData {
    public GamePackType eGamePackType;
    public string urlShopDetail;
    public Json_GamePackDeviceData android;
    public Json_GamePackDeviceData ios;

    /// <summary>
    /// Both device entries are created up front, so UpdateJson and UpdateValue can call into them
    /// on a freshly constructed pack without null checks.
    /// </summary>
    public Json_GamePackData() {
        this.android = new Json_GamePackDeviceData();
        this.ios = new Json_GamePackDeviceData();
    }

    public void UpdateJson() {
        this.android.UpdateJson ();
        this.ios.UpdateJson ();
    }
        
    public void UpdateValue() {
        this.android.UpdateValue ();
        this.ios.UpdateValue ();
    }
}

[Serializable]
public class Json_GamePackDeviceData {
    public string   abUrl;
    public int      abVersion = 1;
    public DateTime dtStart = new DateTime ();
    public DateTime dtEnd = new DateTime ();
    public DateTime dtSaleStart = new DateTime ();
    public DateTime dtSaleEnd = new DateTime ();
    public int      price;
    public int      salePrice;

    public Json_GamePackDeviceData() {
    }

    public void UpdateJson() {
    }
        
    public void UpdateValue() {
    }
}

[Serializable]
public class Json_GamePackMultiData {
    public GamePackType eMultiPackType;
    /// <summary>
    /// Starts with one element that holds the enum's default value.
    /// </summary>
    public GamePackType[] eGamePackType = new GamePackType[1];
    public DateTime dtStart = new DateTime ();
    public DateTime dtEnd = new DateTime ();
    public int priceAndroid;
    public int priceIos;

    public void UpdateJson() {
    }

    public void UpdateValue() {
    }
}

public class JsonData : MonoBehaviour {

    /// <summary>
    /// Reflection finds the public parameterless UpdateValue of the concrete type. The four checks
    /// are independent, but none of these classes derives from another, so at most one matches. Any
    /// other T is returned exactly as parsed.
    /// </summary>
    public static T ToData<T>(string json) {
        T   data = JsonUtility.FromJson<T> (json);

        if (data is Json_GamePackListData) {
            MethodInfo      method = typeof(Json_GamePackListData).GetMethod ("UpdateValue", new Type[]{ });
            method.Invoke (data, new object[]{ });
        }
        if (data is Json_GamePackData) {
            MethodInfo method = typeof(Json_GamePackData).GetMethod ("UpdateValue", new Type[]{ });
            method.Invoke (data, new object[]{ });
        }
        if (data is Json_GamePackDeviceData) {
            MethodInfo method = typeof(Json_GamePackDeviceData).GetMethod ("UpdateValue", new Type[]{ });
            method.Invoke (data, new object[]{ });
        }
        if (data is Json_GamePackMultiData) {
            MethodInfo method = typeof(Json_GamePackMultiData).GetMethod ("UpdateValue", new Type[]{ });
            method.Invoke (data, new object[]{ });
        }
        return data;
    }

    /// <summary>
    /// Runs the matching UpdateJson the same way before JsonUtility.ToJson, so each container's
    /// hook reaches its children before serialization.
    /// </summary>
    public static string ToJson<T>(T data, bool pretty) {
        if (data is Json_GamePackListData) {
            MethodInfo      method = typeof(Json_GamePackListData).GetMethod ("UpdateJson", new System.Type[]{ });
            method.Invoke (data, new object[]{ });
        }
        if (data is Json_GamePackData) {
            MethodInfo method = typeof(Json_GamePackData).GetMethod ("UpdateJson", new System.Type[]{ });
            method.Invoke (data, new object[]{ });
        }
        if (data is Json_GamePackDeviceData) {
            MethodInfo method = typeof(Json_GamePackDeviceData).GetMethod ("UpdateJson", new System.Type[]{ });
            method.Invoke (data, new object[]{ });
        }
        if (data is Json_GamePackMultiData) {
            MethodInfo method = typeof(Json_GamePackMultiData).GetMethod ("UpdateJson", new System.Type[]{ });
            method.Invoke (data, new object[]{ });
        }

        string      json = JsonUtility.ToJson (data, pretty);
        return json;
    }

    public static void SaveEditFile<T>(T data) {
        string      json = JsonData.ToJson (data, true);
        Debug.Log ("<<Edit:[Save]JSON-TEXT>>\n" + json);

        // Writes to json.txt in the folder above Application.dataPath, replacing any earlier file.
        StreamWriter    writer = new StreamWriter (Application.dataPath + "/../json.txt", false);
        writer.WriteLine (json);
        writer.Flush ();
        writer.Close ();
    }
}
