/*
 * Holds a server call's status, typed result and error text, and a download's bytes with its id.
 */
using UnityEngine;

public class ServerResponseClass<T>
{
    public bool Status;
    public T Result;
    public string Error;
}

public class DownloadResponseClass
{
    public byte[] Res;
    public int Id;
    public DownloadResponseClass(int id)
    {
        Id = id;
    }
}
