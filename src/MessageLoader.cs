/*
 * Keeps a registry of message layouts and turns layout definition text into them. On first use,
 * MessageLoader loads every text asset under the Resources folder Message, has MessageParser parse
 * each one into a MessageCacheType, and stores it in a DataBuffer under its message name.
 * MessageStruct holds one message's values, checked against such a layout, and MessageArray holds
 * a list whose elements must share one type. MessageBundle reads and writes both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All access is static, and the static constructor fills the registry before the first lookup.
/// </summary>
public class MessageLoader
{
    private static DataBuffer dataBuffer;
    /// <summary>
    /// Runs once, before any static member is first used, so lookups always see the loaded assets.
    /// </summary>
    static MessageLoader()
    {
        dataBuffer = new DataBuffer();
        Init();
    }

    public static void Init()
    {
        // Loads every TextAsset under Resources/Message. Each file yields one layout, because only
        // the first message block in its text is parsed.
        TextAsset[] ts = Resources.LoadAll<TextAsset>("Message");
        for (int i = 0; i < ts.Length; i++)
        {
            MessageCacheType messageCacheType = MessageParser.ParseSingleContent(ts[i].text);
            // A name already registered keeps its first layout, so calling Init again adds only
            // new names.
            dataBuffer.PutMessageStruct(messageCacheType.messageName, messageCacheType);
        }
    }
    /// <summary>
    /// Returns null for an unknown name instead of throwing.
    /// </summary>
    public static MessageCacheType GetMessgeStruct(string name)
    {
        return dataBuffer.GetMessageStruct(name);
    }
}
/// <summary>
/// Map from name to layout in which the first registration of a name wins; lookups of absent names
/// give null.
/// </summary>
public class DataBuffer
{
    public Dictionary<string, MessageCacheType> mBuffer = new Dictionary<string, MessageCacheType>();

    public DataBuffer() { }
    public void PutMessageStruct(String key, MessageCacheType mStruct)
    {
        if (!mBuffer.ContainsKey(key))
        {
            mBuffer.Add(key, mStruct);
        }
    }

    public MessageCacheType GetMessageStruct(String key)
    {
        MessageCacheType mStruct = null;
        if (mBuffer.ContainsKey(key))
        {
            mStruct = mBuffer[key];
        }
        return mStruct;
    }

    public bool HasMessageStruct(string name)
    {
        return mBuffer.ContainsKey(name);
    }
}
public class MessageParser
{
    /// <summary>
    /// The keyword every definition must start with, compared case-insensitively.
    /// </summary>
    private static string format = "message";
    /// <summary>
    /// The recognised type names. ParseSingleContent stores any other type name as given, and
    /// MessageBundle then treats it as a nested layout.
    /// </summary>
    private static string[] dataType = { "int", "string", "short", "byte", "bool", "List" , "float", "Struct"};
    public MessageParser() { }
    public MessageParser(string name)
    {
    }
    public static MessageParser CreateParser(string name)
    {
        return new MessageParser(name);
    }
    public static MessageParser CreateParser()
    {
        return new MessageParser();
    }
    private void Parse(string name)
    {
    }

    /// <summary>
    /// Parses text of the form 'message Name { type field; ... }'. For example, 'message Login {
    /// int id; List&lt;string&gt; tags; }' yields the layout Login, with id of type int and tags of
    /// type List with element type string. A repeated field name throws MessageParserException.
    /// </summary>
    public static MessageCacheType ParseSingleContent(string content)
    {
        // TrimStart(null) strips leading white space. The keyword is the text before the first
        // space, so only a space separates it from the name.
        string tempContent = content.TrimStart(null);
        string message_format = tempContent.Substring(0, tempContent.IndexOf(" "));
        if (message_format.ToUpper() != format.ToUpper())
        {
            throw new MessageParserException("解析格式错误！" + message_format);
        }
        // Removes the keyword by its length, then the white space after it.
        tempContent = tempContent.Remove(0, format.Length).TrimStart(null);
        string messageName = tempContent.Substring(0, tempContent.IndexOf("{")).TrimEnd(null);
        tempContent = tempContent.Remove(0, tempContent.IndexOf("{"));
        // Keeps only the text between the first '{' and the first '}', so a field list cannot
        // contain braces.
        tempContent = tempContent.Substring(1, tempContent.IndexOf("}") - 1).Trim();
        string[] parameters = tempContent.Split(new char[] { ';' }, 
            System.StringSplitOptions.RemoveEmptyEntries);

     MessageCacheType messageCacheType = new MessageCacheType();
        messageCacheType.messageName = messageName;
        for (int i = 0; i < parameters.Length; i++)
        {
            // Each entry splits on spaces into the type and then the name, so the type token must
            // contain no spaces. An entry with no name makes str[1] throw
            // IndexOutOfRangeException.
            string[] str = parameters[i].Trim().Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (!messageCacheType.HasParameter(str[1]))
            {
                if (str[0].StartsWith("List<"))
                {
                    messageCacheType.PutParameter(str[1], "List");
                    int startIndex= str[0].IndexOf('<');
                    // Takes the text between the first '<' and the last '>'; for example,
                    // 'List<Item>' gives the element type 'Item'.
                    string generice= str[0].Substring(startIndex + 1, str[0].LastIndexOf('>') - startIndex - 1).Trim();
                    messageCacheType.PutGenerics(str[1], generice);
                }
                else if (CheckDataType(str[0]))
                {
                    messageCacheType.PutParameter(str[1], str[0]);
                }
                else
                {
                    messageCacheType.PutParameter(str[1], str[0]);
                }
            }
            else
            {
                throw new MessageParserException("该参数名已存在！" + str[1]);
            }
        }
        return messageCacheType;
    }
    private void CheckBaseContentFormat(string content)
    {

    }

    /// <summary>
    /// Exact, case-sensitive match against dataType.
    /// </summary>
    private static bool CheckDataType(string type)
    {
        bool b = false;
        for (int i = 0; i < dataType.Length; i++)
        {
            if (dataType[i] == type)
            {
                b = true;
            }
        }
        return b;
    }
}

public class MessageParserException : Exception
{
    public MessageParserException(string msg)
        : base(msg)
    { }
}
/// <summary>
/// Values of one message, keyed by field name. Every typed get and put first checks that the layout
/// declares the field with exactly that type name, and throws MessageParserException otherwise.
/// </summary>
public class MessageStruct : AMessageStruct
{

    public MessageStruct(MessageCacheType type)
    {
        this.messageType = type;
    }
    private void CheckParameterType(string type, string name)
    {
        this.CheckParameterExist(name);
        if (!messageType.HasType(name, type))
        {
            throw new MessageParserException("参数类型不一致，" + type);
        }
    }
    private void CheckParameterExist(string name)
    {
        if (!messageType.HasParameter(name))
        {
            throw new MessageParserException("参数不存在，" + name);
        }
    }
    public override bool GetBool(string name)
    {
        CheckParameterType("bool", name);
        return (bool)datas[name];
    }

    public override byte GetByte(string name)
    {
        CheckParameterType("byte",name);
        return (byte)(datas[name]);
    }

    public override float GetFloat(string name)
    {
        CheckParameterType("float",name);
        return (float)datas[name];
    }

    public override int GetInt(string name)
    {
        CheckParameterType("int",name);
        return (int)datas[name];
    }

    /// <summary>
    /// Copies the stored collection into a new List&lt;T&gt;, casting each element to T; the stored
    /// value must be enumerable.
    /// </summary>
    public override List<T> GetList<T>(string name)
    {
        CheckParameterType("List", name);
        System.Collections.IEnumerable ie = datas[name] as System.Collections.IEnumerable;
        List<T> list = new List<T>();
        foreach (object ob in ie)
        {
            list.Add((T)ob);
        }
        return list;

    }

    public override short GetShort(string name)
    {
        CheckParameterType("short",name);
        return (short)datas[name];
    }



    public override string GetString(string name)
    {
        CheckParameterType("string", name);
        return (string)datas[name];
    }

    /// <summary>
    /// A put replaces any existing value, so a field may be set more than once.
    /// </summary>
    public override void PutBool(string name, bool value)
    {
        CheckParameterType("bool", name);
        if (datas.ContainsKey(name))
        {
            datas[name] = value;
        }
        else
        {
            datas.Add(name, value);
        }
    }

    public override void PutByte(string name, byte value)
    {
        CheckParameterType("byte",name);
        if (datas.ContainsKey(name))
        {
            datas[name] = value;
        }
        else
        {
            datas.Add(name, value);
        }
    }

    public override void PutFloat(string name, float value)
    {
        CheckParameterType("float",name);
        if (datas.ContainsKey(name))
        {
            datas[name] = value;
        }
        else
        {
            datas.Add(name, value);
        }
    }

    public override void PutInt(string name, int value)
    {
        CheckParameterType("int",name);
        if (datas.ContainsKey(name))
        {
            datas[name] = value;
        }
        else
        {
            datas.Add(name, value);
        }
    }

    public override void PutList<T>(string name, List<T> value)
    {
        CheckParameterType("List", name);
        if (datas.ContainsKey(name))
        {
            datas[name] = value;
        }
        else
        {
            datas.Add(name, value);
        }
    }

    public override void PutShort(string name, short value)
    {
        CheckParameterType("short",name);
        if (datas.ContainsKey(name))
        {
            datas[name] = value;
        }
        else
        {
            datas.Add(name, value);
        }
    }

    public override void PutString(string name, string value)
    {
        CheckParameterType("string", name);
        if (datas.ContainsKey(name))
        {
            datas[name] = value;
        }
        else
        {
            datas.Add(name, value);
        }
    }

    public override object GetList(string name)
    {
        CheckParameterType("List", name);
        return datas[name];
    }

    /// <summary>
    /// Checks only that the field exists, not its declared type.
    /// </summary>
    public override void PutMessageStruct(string name, MessageStruct mb)
    {
        CheckParameterExist(name);
        datas[name] = mb;
    }

    public override MessageStruct GetMessageStruce(string name)
    {
        CheckParameterExist(name);
        return (MessageStruct)datas[name];
    }
    public void PutMessageArray(string name,MessageArray array)
    {
        CheckParameterExist(name);
        datas[name] = array;
    }

    public MessageArray GetMessageArray(string name)
    {
        CheckParameterExist(name);
        return (MessageArray)datas[name];
    }

    /// <summary>
    /// An unknown name gives a struct whose layout is null, because the registry returns null.
    /// </summary>
    public static MessageStruct CreateMessageStruct(string messgaName)
    {
        return new MessageStruct(MessageLoader.GetMessgeStruct(messgaName));
    }
}
/// <summary>
/// Ordered list whose elements must all be one type. Primitive adds compare a type name held in
/// generics; struct and array adds compare against the runtime type of the first element.
/// </summary>
public class MessageArray
{

    public string generics;
    private List<object> array = new List<object>();
    private MessageArray()
    {

    }
    private MessageArray(string generics)
    {
        this.generics = generics;
    }

    public static MessageArray CreateMessageArray(string generics)
    {
        return new MessageArray(generics);
    }
    public static MessageArray CreateMessageArray()
    {
        return new MessageArray();
    }

    public int Count { get { return array.Count; } }
    public object this[int index]
    {
        get { return array[index]; }
        set { array[index] = value; }
    }

    /// <summary>
    /// An empty array accepts any value; after that, the value's runtime type must equal the first
    /// element's.
    /// </summary>
    private void CheckValteType(object value)
    {
        if (array.Count > 0 && array[0].GetType() != value.GetType())
        {
            throw new MessageParserException("无法添加" + value.GetType() + "类型数据，Araay添加类型已限定为" + array[0].GetType());
        }
    }

    /// <summary>
    /// While the array is empty, the given type name replaces generics, so the first primitive
    /// added sets the element type whatever name the array was created with. For example, an array
    /// created as 'int' becomes a string array after AddString while empty, and a later AddInt then
    /// throws.
    /// </summary>
    private void CheckGenerics(string type)
    {
        if (array.Count < 1)
        {
            generics = type;
        }
        if (type != generics)
        {

            throw new MessageParserException("无法添加" + type + "类型数据，Araay添加类型已限定为" + generics);
        }
    }
    public void AddMessageArray(MessageArray value)
    {
        CheckValteType(value);
        array.Add(value);
    }
    public void AddMessageStruct(MessageStruct value)
    {
        // The first struct added sets generics to its layout's name, which PushArrayBytes later
        // uses to pick the element encoding.
        if (array.Count < 1)
        {
            generics = value.messageType.messageName;
        }
        CheckValteType(value);
        array.Add(value);
    }

    public MessageArray GetMessageArray(int index)
    {
        return (MessageArray)array[index];
    }
    public MessageStruct GetMessageStruct(int index)
    {
        return (MessageStruct)array[index];
    }


    public void AddInt(int value)
    {
        CheckGenerics("int");
        array.Add(value);
    }

    public void AddFloat(float value)
    {
        CheckGenerics("float");
        array.Add(value);
    }


    public void AddBool(bool value)
    {
        CheckGenerics("bool");
        array.Add(value);
    }

    public void AddByte(byte value)
    {
        CheckGenerics("byte");
        array.Add(value);
    }

    public void AddString(string value)
    {
        CheckGenerics("string");
        array.Add(value);
    }

    public void AddShort(short value)
    {
        CheckGenerics("short");
        array.Add(value);
    }

    public int GetInt(int index)
    {
        CheckGenerics("int");
        return (int)array[index];
    }

    public float GetFloat(int index)
    {
        CheckGenerics("float");
        return (float)array[index];
    }

    public bool GetBool(int index)
    {
        CheckGenerics("bool");
        return (bool)array[index];
    }

    public byte GetByte(int index)
    {

        CheckGenerics("byte");
        return (byte)array[index];
    }

    public string GetString(int index)
    {
        CheckGenerics("string");
        return (string)array[index];
    }

    public short GetShort(int index)
    {
        CheckGenerics("short");
        return (short)array[index];
    }

    public void Clear()
    {
        array.Clear();
    }

    public bool Contains(object value)
    {
        return array.Contains(value);
    }

    public void CopyTo(Array array, int index)
    {
        ((System.Collections.ICollection)this.array).CopyTo(array, index);
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        return array.GetEnumerator();
    }

    public int IndexOf(object value)
    {
        return array.IndexOf(value);
    }

    public void Insert(int index, object value)
    {
        array.Insert(index, value);
    }

    public void Remove(object value)
    {
        array.Remove(value);
    }

    public void RemoveAt(int index)
    {
        array.RemoveAt(index);
    }
}
