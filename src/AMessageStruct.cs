/*
 * Declares typed get and put calls over one name-to-value map, plus the cache type of the message;
 * the class holds no logic, so every read and write is done by the concrete subclass. Each Put has
 * a matching Get, and lists can also be read untyped as object.
 */
using System.Collections.Generic;

/// <summary>
/// The values of one message, keyed by field name and checked against its layout. MessageStruct
/// does the checks and the storage.
/// </summary>
public abstract class AMessageStruct
{
    public MessageCacheType messageType;
    /// <summary>
    /// Created empty with each instance, so it is never null before the first Put.
    /// </summary>
    public Dictionary<string, object> datas = new Dictionary<string, object>();

    public abstract bool GetBool(string name);
    public abstract byte GetByte(string name);
    public abstract float GetFloat(string name);
    public abstract int GetInt(string name);
    public abstract short GetShort(string name);
    public abstract string GetString(string name);
    public abstract List<T> GetList<T>(string name);
    public abstract object GetList(string name);
    /// <summary>
    /// A nested message comes back as the concrete MessageStruct.
    /// </summary>
    public abstract MessageStruct GetMessageStruce(string name);
    public abstract void PutBool(string name, bool value);
    public abstract void PutByte(string name, byte value);
    public abstract void PutFloat(string name, float value);
    public abstract void PutInt(string name, int value);
    public abstract void PutShort(string name, short value);
    public abstract void PutString(string name, string value);
    public abstract void PutList<T>(string name, List<T> value);
    public abstract void PutMessageStruct(string name, MessageStruct mb);
}
