using System;
using System.Collections.Generic;

[Serializable]
public class SerializableListClass<T>
{
    public List<T> SerializableList = new List<T>();

    public SerializableListClass(string key, List<T> list, bool en = false)
    {
        SerializableList = list;
        Save(key, en);
    }

    private void Save(string key, bool en)
    {
        if(!en)
        {
            StorageManager.Save(key, StorageManager.ToJson(this));
        }
        else
        {
            StorageManager.Encode(key, StorageManager.ToJson(this));
        }
    }
}
