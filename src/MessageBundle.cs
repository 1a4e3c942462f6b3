/*
 * Converts game messages to and from big-endian byte packets. MessageData owns a growable byte
 * buffer and one cursor that both writes and reads move forward. It has primitives for ints,
 * shorts, floats, flags and length-prefixed UTF-8 text, plus reflection that walks an object's
 * public fields to write or fill it. MessageBundle builds on those primitives: it writes a
 * MessageStruct or MessageArray field by field in the order its MessageCacheType layout lists, and
 * reads one back by walking the same layout. Writer and reader stay in step only when both use the
 * same layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
/**
 * 数据包的序列化和反序列化
 * **/
public class MessageBundle : MessageData
{
    /*数据结构*/
    private MessageStruct mMessageStruct;
    /*解析m_message所需要的结构*/
    public MessageStruct MMessageStruct
    {
        // Set only by the struct constructor and CreateMessageStruct; the other constructors and
        // the Packet methods leave it as it is.
        get { return mMessageStruct; }

    }
    public MessageBundle()
    {
    }
    public MessageBundle(byte[] bytes) : base(bytes)
    {
    }
    /// <summary>
    /// The struct is serialized at once, so its values must be put before this constructor runs;
    /// later changes to the struct do not reach the bytes already written.
    /// </summary>
    public MessageBundle(MessageStruct messageStruct)
    {
        mMessageStruct = messageStruct;
        PushBytes(messageStruct);
    }
    /// <summary>
    /// Writes a two-byte element count, then each element, using the array's generics name as the
    /// element type.
    /// </summary>
    public MessageBundle(MessageArray messageArray)
    {
        PushArrayBytes(messageArray);
    }

    /// <summary>
    /// Looks up the named layout in MessageLoader and keeps an empty struct for it. Nothing is
    /// written to the buffer here; the filled struct must still be serialized, e.g. by passing it
    /// to CreateMessageBundle(MessageStruct).
    /// </summary>
    public MessageStruct CreateMessageStruct(string message)
    {
        mMessageStruct = new MessageStruct(MessageLoader.GetMessgeStruct(message));
        return mMessageStruct;
    }

    public static MessageBundle CreateMessageBundle(MessageStruct messageStruct)
    {
        return new MessageBundle(messageStruct);
    }
    public static MessageBundle CreateMessageBundle(MessageArray messageArray)
    {
        return new MessageBundle(messageArray);
    }
    public static MessageBundle CreateMessageBundle()
    {
        return new MessageBundle();
    }
    public static MessageBundle CreateMessageBundle(byte[] bytes)
    {
        return new MessageBundle(bytes);
    }

    private void PushArrayBytes(MessageArray messageArray)
    {
        // The count is cast to short, so counts above 32767 wrap.
        AddShort((short)messageArray.Count);
        for (int i = 0; i < messageArray.Count; i++)
        {
            PustBaseType(messageArray[i], messageArray.generics);
        }
    }
    /// <summary>
    /// Writes each field in the order GetParameterNames returns them and picks the encoding from
    /// the field's declared type name. PacketMessageStruct reads in that same order, so the field
    /// list itself is the wire layout: no names or tags are written.
    /// </summary>
    private void PushBytes(MessageStruct messageStruct)
    {
        List<string> parameters = messageStruct.messageType.GetParameterNames();
        /*打包数据结构中的成员*/
        for (int i = 0; i < parameters.Count; i++)
        {
            switch (messageStruct.messageType.GetParameterType(parameters[i]))
            {

                case "int":
                    {
                        AddInt(messageStruct.GetInt(parameters[i]));
                    }
                    break;
                case "string":
                    {
                        // A string goes out as a two-byte length prefix followed by its UTF-8
                        // bytes.
                        AddString(messageStruct.GetString(parameters[i]));
                    }
                    break;
                case "float":
                    {
                        AddFloat(messageStruct.GetFloat(parameters[i]));
                    }
                    break;
                case "bool":
                    {
                        addBoolean(messageStruct.GetBool(parameters[i]));
                    }
                    break;
                case "byte":
                    {
                        AddByte(messageStruct.GetByte(parameters[i]));
                    }
                    break;
                case "short":
                    {
                        AddShort(messageStruct.GetShort(parameters[i]));
                    }
                    break;
                case "List":
                    {
                        // A list is a two-byte count, then each element encoded by the declared
                        // element type. For example, a List<int> holding 7 and 9 becomes 00 02 00
                        // 00 00 07 00 00 00 09.
                        MessageArray obj_array = messageStruct.GetMessageArray(parameters[i]);
                        AddShort((short)obj_array.Count);
                        for (int j = 0; j < obj_array.Count; j++)
                        {
                            PustBaseType(obj_array[j], messageStruct.messageType.GetGenerice(parameters[i]));
                        }
                    }
                    break;
                default:
                    {
                        /*这本该不存在，但为了做兼容处理，还是做一个容错处理*/
                        PushBytes(messageStruct.GetMessageStruce(parameters[i]));
                    }
                    break;
            }
        }

    }

    /// <summary>
    /// Writes one list element by its element type name. Any name other than the primitive ones
    /// casts the element to MessageStruct and writes it inline, so struct elements must be
    /// MessageStruct instances.
    /// </summary>
    private void PustBaseType(object data, string type)
    {
        switch (type)
        {


            case "int":
                {
                    AddInt((int)data);
                }
                break;
            case "float":
                {
                    AddFloat((float)data);
                }
                break;
            case "bool":
                {
                    addBoolean((bool)data);
                }
                break;
            case "byte":
                {
                    AddByte((byte)data);
                }
                break;
            case "short":
                {
                    AddShort((short)data);
                }
                break;
            case "string":
                {
                    AddString((string)data);
                }break;
            case "List":
                {

                }
                break;
            default:
                {
                    PushBytes((MessageStruct)data);
                }
                break;
        }
    }

    /// <summary>
    /// Looks up the named layout and reads a fresh struct of that shape, starting at the current
    /// cursor position.
    /// </summary>
    public MessageStruct PacketMessageStruct(string structName)
    {
        MessageStruct struce = new MessageStruct(MessageLoader.GetMessgeStruct(structName));
        PacketMessageStruct(struce);
        return struce;
    }

    /// <summary>
    /// Fills the given struct by reading each field in layout order, mirroring PushBytes. The
    /// cursor ends just after the struct, so several structs can be read back to back.
    /// </summary>
    public MessageStruct PacketMessageStruct(MessageStruct mstruct)
    {
        List<string> parameterNames = mstruct.messageType.GetParameterNames();
        for (int i = 0; i < parameterNames.Count; i++)
        {
            string type = mstruct.messageType.GetParameterType(parameterNames[i]);
            switch (type)
            {
                case "int":
                    {
                        mstruct.PutInt(parameterNames[i], GetInt());
                    }
                    break;
                case "string":
                    {
                        mstruct.PutString(parameterNames[i], GetString());
                    }
                    break;
                case "float":
                    {
                        mstruct.PutFloat(parameterNames[i], GetFloat());
                    }
                    break;
                case "bool":
                    {
                        mstruct.PutBool(parameterNames[i], getBoolean());
                    }
                    break;
                case "byte":
                    {
                        mstruct.PutByte(parameterNames[i], GetByte());
                    }
                    break;
                case "short":
                    {
                        mstruct.PutShort(parameterNames[i], GetShort());
                    }
                    break;
                case "List":
                    {
                        // GetGenerice throws MessageParserException if the layout recorded no
                        // element type for this field.
                        string generice = mstruct.messageType.GetGenerice(parameterNames[i]);
                        MessageArray obj_array = PacketMessageArray(generice);
                        mstruct.PutMessageArray(parameterNames[i], obj_array);
                    }break;
                default:
                    {
                        // Any other type must name a registered layout. The nested struct is
                        // attached to the parent before it is filled; the parent holds the
                        // reference, so filling it afterwards still populates the parent's field.
                        MessageCacheType messageCacheType = MessageLoader.GetMessgeStruct(type);
                        if (messageCacheType != null)
                        {
                            MessageStruct struce = new MessageStruct(messageCacheType);
                            UnityEngine.Debug.Log(parameterNames[i]+"-type:"+type);
                            mstruct.PutMessageStruct(parameterNames[i], struce);
                            PacketMessageStruct(struce);
                        }
                        else
                        {
                            // An unregistered type name stops reading with MessageParserException,
                            // leaving the cursor part-way through the packet.
                            throw new MessageParserException("无法找到" + type + "类型的数据！");
                        }
                    }
                    break;
            }
        }
        return mstruct;

    }
    /// <summary>
    /// Works like PacketMessageStruct(string), but builds the layout from definition text passed in
    /// here rather than from the registry. Nested struct fields still need registered layouts.
    /// </summary>
    public AMessageStruct PacketMessageStructByContent(string structContent)
    {
        MessageStruct struce = new MessageStruct(MessageParser.ParseSingleContent(structContent));
        PacketMessageStruct(struce);
        return struce;
    }

    /// <summary>
    /// Reads a two-byte count, then each element by the element type name. Struct elements are read
    /// with the layout registered under that name. A zero count returns an empty array typed by
    /// generice.
    /// </summary>
    public MessageArray PacketMessageArray(string generice)
    {
        // GetShort is signed, so a count whose bytes are 80 00 or above (for example -32768) is
        // negative and the loop reads nothing.
        int length = GetShort();
        MessageArray array = MessageArray.CreateMessageArray(generice);

        for (int j = 0; j < length; j++)
        {
            switch (generice)
            {
                case "int":
                    {
                        array.AddInt(GetInt());
                    }
                    break;
                case "float":
                    {
                        array.AddFloat(GetFloat());
                    }
                    break;
                case "bool":
                    {
                        array.AddBool(getBoolean());
                    }
                    break;
                case "byte":
                    {
                        array.AddByte(GetByte());
                    }
                    break;
                case "short":
                    {
                        array.AddShort(GetShort());
                    }
                    break;
                case "string":
                    {
                        array.AddString(GetString());
                    }break;
                case "List":
                    break;
                default:
                    array.AddMessageStruct(PacketMessageStruct(generice));
                    break;
            }
        }
        return array;
    }
    /// <summary>
    /// Reads one primitive value of the given type name into the named field. The list and struct
    /// type names read nothing and leave the cursor where it was.
    /// </summary>
    private void PacketBaseData(AMessageStruct mStruct, string generice, string parameter)
    {
        switch (generice)
        {
            case "int":
                {
                    mStruct.PutInt(parameter
                            , GetInt());
                }
                break;
            case "float":
                {
                    mStruct.PutFloat(parameter, GetFloat());
                }
                break;
            case "bool":
                {
                    mStruct.PutBool(parameter, getBoolean());
                }
                break;
            case "byte":
                {
                    mStruct.PutByte(parameter, GetByte());
                }
                break;
            case "short":
                {
                    mStruct.PutShort(parameter
                            , GetShort());
                }
                break;
            case "string":
                {
                    mStruct.PutString(parameter, GetString());
                }
                break;
            case "List":
                {

                }
                break;
            default:
                {

                }break;
        }
    }
    /// <summary>
    /// Returns the bytes written so far; MessageData.ToDataBytes decides the length.
    /// </summary>
    public override byte[] ToDataBytes()
    {
        return base.ToDataBytes();
    }
}
/// <summary>
/// Layout of one message type: a map from field name to type name, plus the element type of each
/// list field. A field must be added with PutParameter before PutGenerics will record its element
/// type.
/// </summary>
public class MessageCacheType
{
    public string messageName;
    /// <summary>
    /// Type names are the primitive names, 'List', or the name of another layout, stored as the
    /// parser found them.
    /// </summary>
    private Dictionary<string, string> parameters = new Dictionary<string, string>();
    private Dictionary<string, string> genericsMap = new Dictionary<string, string>();

    public MessageCacheType() { }

    /// <summary>
    /// Ignored for unknown fields and for fields that already have an element type, so the first
    /// call wins.
    /// </summary>
    public void PutGenerics(string parameter, string generics)
    {
        if (HasParameter(parameter))
        {
            if (!genericsMap.ContainsKey(parameter))
            {
                genericsMap.Add(parameter, generics);
            }
        }
    }

    /// <summary>
    /// Throws MessageParserException when no element type was recorded for the field.
    /// </summary>
    public string GetGenerice(string parameter)
    {

        string generice;
        if (genericsMap.ContainsKey(parameter))
        {
            generice = genericsMap[parameter];
        }
        else
        {
            throw new MessageParserException("无法找到参数" + parameter + "的集合泛型！");
        }
        return generice;
    }

    /// <summary>
    /// A duplicate name is ignored and keeps its first type.
    /// </summary>
    public void PutParameter(string name, string type)
    {
        if (!HasParameter(name))
        {
            parameters.Add(name, type);
        }

    }
    public bool HasParameter(string name)
    {
        return parameters.ContainsKey(name);
    }

    /// <summary>
    /// Indexes the map directly, so an unknown name throws KeyNotFoundException instead of
    /// returning false.
    /// </summary>
    public bool HasType(string name, string type)
    {
        return parameters[name] == type;
    }

    public string GetParameterType(string name)
    {

        return parameters[name];
    }
    /// <summary>
    /// Returns a new list copied from the keys. Fields are written and read in this order.
    /// </summary>
    public List<string> GetParameterNames()
    {
        return parameters.Keys.ToList();
    }
}
/// <summary>
/// Holds the packet bytes with a single cursor, index, shared by every Add and Get method. After
/// writing, call InitCursor before reading the same bytes back.
/// </summary>
public class MessageData
{

    /// <summary>
    /// Starts at 1024 bytes and grows in 1024-byte steps as writes need room.
    /// </summary>
    protected byte[] data = new byte[1024];
    /** 写数据的游标，指向的是 byte 数组的第一个空索引 */
    private int index;
    /** 数据长度，游标加 1 ，相当于 data 里有效数据的长度 */
    private Int32 size;

    public MessageData()
    {
        Init();
    }
    /// <summary>
    /// Wraps the received array as is, with no copy. size is the full array length and the cursor
    /// starts at 0, ready to read.
    /// </summary>
    public MessageData(byte[] data)
    {
        this.data = data;
        size = data.Length;
    }

    public static MessageData CreateMessage(byte[] data)
    {
        return new MessageData(data);
    }

    private void Init() { }

    /// <summary>
    /// Returns a new MessageData over the bytes from ToDataBytes, with its cursor at 0, so written
    /// data can be read back without moving this object's cursor.
    /// </summary>
    public MessageData ToInit()
    {
        return new MessageData(ToDataBytes());
    }

    public void InitCursor()
    {
        this.index = 0;
    }

    /// <summary>
    /// Copies into an array 1024 bytes longer. For example, a full 1024-byte buffer becomes 2048
    /// bytes with the first 1024 kept.
    /// </summary>
    private void EnlargeData()
    {
        byte[] newArray = new byte[data.Length + 1024];
        Array.Copy(data, 0, newArray, 0, data.Length);
        data = newArray;
    }

    /// <summary>
    /// Grows the buffer only when the cursor reaches its end, so a write never runs out of room.
    /// </summary>
    protected void AddByte(byte b)
    {

        if (index >= data.Length)
        {
            EnlargeData();
        }
        data[index] = b;
        index++;
    }
    private void AddBytes(byte[] b)
    {
        for (int i = 0; i < b.Length; i++)
        {
            AddByte(b[i]);
        }
    }
    private byte[] GetBytes(int len)
    {
        byte[] b = new byte[len];
        for (int i = 0; i < len; i++)
        {
            b[i] = GetByte();
        }
        return b;
    }

    /// <summary>
    /// Reads at the cursor and advances it. Reading past the array's end throws
    /// IndexOutOfRangeException.
    /// </summary>
    public byte GetByte()
    {
        byte b = data[index];
        index++;
        return b;
    }

    /** 操作码，mark@0 */
    public void SetOperationCode(byte code)
    {
        // Writes byte 0 in place without moving the cursor.
        this.data[0] = code;
    }

    public byte GetOperationCode()
    {
        return data[0];
    }

    /// <summary>
    /// Reads byte 1 directly, independent of the cursor.
    /// </summary>
    public byte GetBerryOpreation()
    {
        return data[1];
    }

    /// <summary>
    /// Four bytes, most significant first.
    /// </summary>
    public void AddInt(int value)
    {

        byte[] b = Int2Bytes(value, 4);
        AddBytes(b);
    }

    /**
     * 以 int 为单位读出 4 个 byte
     */
    public int GetInt()
    {
        byte[] b = GetBytes(4);
        int value = Bytes2Int(b, 0, 4);

        return value;
    }

    public void AddShort(short value)
    {
        // Int2Bytes with length 2 keeps only the low 16 bits.
        byte[] b = Int2Bytes(value, 2);
        AddBytes(b);
    }

    /**
     * 以 short 为单位读出两个 byte
     */
    public short GetShort()
    {
        byte[] b = GetBytes(2);
        // Bytes2Int gives 0..65535 and the cast to short restores the sign. For example, FF FE
        // gives 65534, which becomes -2.
        return (short)Bytes2Int(b, 0, b.Length);
    }

    public void AddString(String value)
    {
        byte[] b = Encoding.UTF8.GetBytes(value);
        // clamp limits the prefix to 0..32767 and only that many bytes are written; for example,
        // a 40000-byte string gets the prefix 32767 and loses its last 7233 bytes.
        short t_len = (short)clamp(b.Length, byte.MinValue, short.MaxValue); //限定数据长度
        Array.Resize(ref b, t_len);

        AddShort(t_len);

        AddBytes(b);
    }

    /**
     * 读出 n 个字节自动转换成字符串
     */
    public String GetString()
    {
        // The prefix is signed, and a negative length makes new byte[len] throw OverflowException.
        int len = GetShort();
        byte[] b = GetBytes(len);

        return System.Text.Encoding.UTF8.GetString(b);
    }

    public void AddFloat(float value)
    {
        // The float's IEEE bit pattern is written as a big-endian int; for example, 1.0f becomes
        // 3F 80 00 00.
        byte[] b = Float2Bytes(value);
        AddBytes(b);
    }

    public float GetFloat()
    {
        byte[] b = GetBytes(4);
        float value = Bytes2Float(b, 0);
        return value;
    }
    /** 布尔值 */
    public void addBoolean(bool value)
    {
        // true is written as 1 and false as 0.
        byte b = Boolean2Byte(value);
        AddByte(b);
    }
    /** 解析布尔值 */
    public bool getBoolean()
    {
        // Only the byte 1 reads as true; any other value, such as 2, reads as false.
        byte b = this.GetByte();
        return Byte2Boolean(b);

    }
    /// <summary>
    /// Picks the length. If the cursor is at 0 and size was set from received bytes, the whole
    /// array is copied; otherwise exactly the bytes before the cursor are copied. For example,
    /// after AddInt and AddShort the cursor is 6, so 6 bytes come back from the 1024-byte buffer. A
    /// fresh object with nothing written gives an empty array. After reading part of a received
    /// packet, only the bytes already read are returned.
    /// </summary>
    public virtual byte[] ToDataBytes()
    {

        if (index == 0 && size != 0)
        {
            this.size = data.Length;
        }
        else
        {
            this.size = index;
        }

        byte[] resultData = new byte[size];
        for (int i = 0; i < size; i++)
        {
            resultData[i] = data[i];
        }
        return resultData;
    }

    /// <summary>
    /// Fills an existing object's public fields in the order GetFields reports them, skipping
    /// constants. That order must match the one AddBean wrote them in. List fields are read as a
    /// count plus items; any other type is created with its parameterless constructor and filled
    /// recursively.
    /// </summary>
    public void Packet2Bean(object bean)
    {
        FieldInfo[] fieldinfos = bean.GetType().GetFields();
        foreach (FieldInfo info in fieldinfos)
        {
            if (info.IsLiteral)
            {
                continue;
            }
            Type type = info.FieldType;
            if (type == typeof(int))
            {
                info.SetValue(bean, GetInt());
            }
            else if (type == typeof(string))
            {
                string value = this.GetString();
                info.SetValue(bean, value);
            }
            else if (type == typeof(float))
            {
                float value = GetFloat();
                info.SetValue(bean, value);
            }
            else if (type == typeof(bool))
            {
                info.SetValue(bean, this.getBoolean());
            }
            else if (type == typeof(byte))
            {
                byte value = GetByte();
                info.SetValue(bean, value);
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                // The list is created empty, and Pakcet2Object fills it by reading a two-byte
                // count and then the elements.
                object list = Activator.CreateInstance(type);
                this.Pakcet2Object(list);
                info.SetValue(bean, list);
            }
            else
            {
                // Nested field types need a public parameterless constructor, or
                // Activator.CreateInstance throws MissingMethodException.
                object orefBean = Activator.CreateInstance(type);
                this.Packet2Bean(orefBean);
                info.SetValue(bean, orefBean);
            }
        }
    }
    /// <summary>
    /// Reads the same way as Packet2Bean, but returns the filled object and logs each float it
    /// reads. Nested objects are still filled through Packet2Bean.
    /// </summary>
    public object Packet2BeanRef(object bean)
    {
        FieldInfo[] fieldinfos = bean.GetType().GetFields();
        foreach (FieldInfo info in fieldinfos)
        {
            if (info.IsLiteral)
            {
                continue;
            }
            Type type = info.FieldType;
            if (type == typeof(int))
            {
                info.SetValue(bean, GetInt());
            }
            else if (type == typeof(string))
            {
                string value = this.GetString();
                info.SetValue(bean, value);
            }
            else if (type == typeof(float))
            {
                float value = GetFloat();
                UnityEngine.Debug.Log(value);
                info.SetValue(bean, value);
            }
            else if (type == typeof(bool))
            {
                info.SetValue(bean, this.getBoolean());
            }
            else if (type == typeof(byte))
            {
                byte value = GetByte();
                info.SetValue(bean, value);
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                object list = Activator.CreateInstance(type);
                this.Pakcet2Object(list);
                info.SetValue(bean, list);
            }
            else
            {
                object orefBean = Activator.CreateInstance(type);
                this.Packet2Bean(orefBean);
                info.SetValue(bean, orefBean);
            }
        }
        return bean;
    }

    /// <summary>
    /// Writes public non-constant fields in GetFields order, the counterpart of Packet2Bean. A null
    /// bean writes nothing; a null list or nested field is written as a new one of its type (an
    /// empty list, default fields), as Packet2Bean reads it. A null string field throws from
    /// Encoding.UTF8.GetBytes.
    /// </summary>
    public void AddBean(object bean)
    {
        if (bean == null)
        {
            return;
        }
        FieldInfo[] fieldinfos = bean.GetType().GetFields();
        foreach (FieldInfo info in fieldinfos)
        {
            if (info.IsLiteral)
            {
                continue;
            }
            object value = info.GetValue(bean);
            Type type = info.FieldType;
            if (type == typeof(int))
            {
                this.AddInt((int)value);
            }
            else if (type == typeof(string))
            {
                AddString((string)value);
            }
            else if (type == typeof(float))
            {
                AddFloat((float)value);
            }
            else if (type == typeof(bool))
            {
                addBoolean((bool)value);
            }
            else if (type == typeof(byte))
            {
                AddByte((byte)value);
                UnityEngine.Debug.Log("add byte :" + value);
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                // List fields go through AddObject, which writes a two-byte count and then each
                // item.
                AddObject(value ?? Activator.CreateInstance(type));
            }
            else
            {
                AddBean(value ?? Activator.CreateInstance(type));
            }

        }
    }

    /// <summary>
    /// Reads a two-byte count and that many items of the given element type, and returns them as an
    /// object array. Primitives are read by packetBaseType, which picks the reader from the runtime
    /// type of a freshly created placeholder.
    /// </summary>
    public object[] Packet2Array(Type genericType)
    {
        int length = GetShort();
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        for (int i = 0; i < length; i++)
        {
            // string has no parameterless constructor, so an empty string is created instead; its
            // runtime type makes packetBaseType read a string.
            object o = String.Empty;
            if (genericType != typeof(string))
            {
                o = Activator.CreateInstance(genericType);
            }
            if (TypeofBaseType(genericType))
            {
                packetBaseType(ref o);
            }
            else if (genericType.IsGenericType && genericType.GetGenericTypeDefinition() == typeof(List<>))
            {
                this.Pakcet2Object(o);
            }
            else if (!genericType.IsPrimitive)
            {
                this.Packet2Bean(o);
            }
            list.Add(o);
        }
        return list.ToArray();
    }

    /// <summary>
    /// Reads into an existing object. A List&lt;T&gt; gets a two-byte count, then T items appended;
    /// other non-primitive objects are filled field by field through Packet2Bean.
    /// </summary>
    public void Pakcet2Object(object obj)
    {
        Type type = obj.GetType();
        if (TypeofBaseType(type))
        {
            packetBaseType(ref obj);
        }
        else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            Type genericType = type.GetGenericArguments()[0];
            int length = GetShort();
            for (int i = 0; i < length; i++)
            {
                object o = String.Empty;
                if (genericType != typeof(string))
                {
                    o = Activator.CreateInstance(genericType);
                }
                if (TypeofBaseType(genericType))
                {
                    packetBaseType(ref o);
                }
                else if (genericType.IsGenericType && genericType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    this.Pakcet2Object(o);
                }
                else if (!type.IsPrimitive)
                {
                    this.Packet2Bean(o);
                }
                ((System.Collections.IList)obj).Add(o);
            }
        }
        else if (!type.IsPrimitive)
        {
            this.Packet2Bean(obj);
        }
    }

    /// <summary>
    /// Works like Pakcet2Object, but list items of non-base types are filled through
    /// Packet2BeanRef. Returns the filled object for non-list, non-base, non-primitive types, and
    /// null in every other case.
    /// </summary>
    public object Pakcet2ObjectRef(object obj)
    {
        Type type = obj.GetType();
        if (TypeofBaseType(type))
        {
            packetBaseType(ref obj);
        }
        else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            Type genericType = type.GetGenericArguments()[0];
            int length = GetShort();
            for (int i = 0; i < length; i++)
            {
                object o = String.Empty;
                if (genericType != typeof(string))
                {
                    o = Activator.CreateInstance(genericType);
                }
                if (TypeofBaseType(genericType))
                {
                    packetBaseType(ref o);
                }
                else if (genericType.IsGenericType && genericType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    this.Pakcet2ObjectRef(o);
                }
                else if (!type.IsPrimitive)
                {
                    o = this.Packet2BeanRef(o);
                }
                ((System.Collections.IList)obj).Add(o);
            }
        }
        else if (!type.IsPrimitive)
        {
            return this.Packet2BeanRef(obj);
        }
        return null;
    }

    /// <summary>
    /// Writes base types directly, any IList as a two-byte count followed by each item recursively,
    /// and other non-primitive objects as beans. obj must be non-null, because its type is read
    /// first.
    /// </summary>
    public void AddObject(object obj)
    {
        Type type = obj.GetType();
        if (TypeofBaseType(type))
        {
            AddBaseType(obj);
        }
        else if (obj is System.Collections.IList )
        {
            // The list is enumerated twice, once to count and once to write. For example, a
            // List<int> of 3 items writes 00 03 and then three 4-byte ints.
            int c = 0;
            System.Collections.IEnumerable ie = obj as System.Collections.IEnumerable;
            foreach (object item in ie)
            {
                c++;
            }
            AddShort((short)c);
            foreach (object item in ie)
            {
                AddObject(item);
            }
        }
        else if (!type.IsPrimitive)
        {
            AddBean(obj);
        }
    }

    /// <summary>
    /// Types other than string, int, float, bool and byte write nothing.
    /// </summary>
    private void AddBaseType(object obj)
    {
        if (obj.GetType() == typeof(string))
        {
            AddString((string)obj);
        }
        else if (obj.GetType() == typeof(int))
        {
            AddInt((int)obj);
        }
        else if (obj.GetType() == typeof(float))
        {
            AddFloat((float)obj);
        }
        else if (obj.GetType() == typeof(bool))
        {
            addBoolean((bool)obj);
        }
        else if (obj.GetType() == typeof(byte))
        {
            AddByte((byte)obj);
        }
    }


    /// <summary>
    /// The incoming value only selects which reader runs. The value read replaces obj through ref
    /// and is also returned.
    /// </summary>
    private object packetBaseType(ref object obj)
    {

        if (obj.GetType() == typeof(string))
        {
            obj = GetString();
        }
        else if (obj.GetType() == typeof(int))
        {
            obj = GetInt();
        }
        else if (obj.GetType() == typeof(float))
        {
            obj = GetFloat();
        }
        else if (obj.GetType() == typeof(bool))
        {
            obj = getBoolean();
        }
        else if (obj.GetType() == typeof(byte))
        {
            obj = GetByte();
        }
        return obj;
    }


    /*
    * 将返回值转化为byte[]类型，固定返回字节数组
    */
    public static byte[] Int2Bytes(int value, int len)
    {
        // Big-endian: byte len-1-i takes bits 8i to 8i+7. For example, 258 with len 2 gives 01 02,
        // and with len 4 gives 00 00 01 02.
        byte[] b = new byte[len];
        for (int i = 0; i < len; i++)
        {
            b[len - i - 1] = (byte)((value >> 8 * i) & 0xFF);
        }
        return b;
    }

    /// 
    /// 将传入的字节值转化为 int
    /// 
    public static int Bytes2Int(byte[] b, int start, int len)
    {
        // Adds up each byte shifted by its distance from the end; for example, 01 02 gives 256 + 2
        // = 258. With four bytes, a lead byte of 0x80 or more lands in the sign bit, so FF FF FF
        // FE yields -2.
        int sum = 0;
        int end = start + len;
        for (int i = start; i < end; i++)
        {
            int n = b[i] & 0xff;
            n <<= (--len) * 8;
            sum += n;
        }
        return sum;
    }

    /// 
    /// 将传入的布尔类型值转换为byte 类型
    /// 
    public static byte Boolean2Byte(bool value)
    {
        return value ? (byte)1 : (byte)0;
    }

    /// 
    /// 将传入的byte类型转换为boolean 类型
    public static bool Byte2Boolean(byte b)
    {
        return b == 1 ? true : false;
    }

    /// 
    /// 将float转为byte[]
    public static byte[] Float2Bytes(float x)
    {
        return Int2Bytes(floatToRawIntBits(x), 4);
    }

    /// 

    /// 将byte[]转为float
    public static float Bytes2Float(byte[] b, int index)
    {
        return intBitsToFloat(Bytes2Int(b, index, 4));
    }

    /// <summary>
    /// BitConverter reinterprets the same four bytes in machine order, so this pair of methods
    /// converts between float and int bits without changing them. Only Int2Bytes fixes the order on
    /// the wire.
    /// </summary>
    public static float intBitsToFloat(int v)
    {

        byte[] byteV = BitConverter.GetBytes(v);

        return BitConverter.ToSingle(byteV, 0);

    }

    public static int floatToRawIntBits(float v)
    {

        byte[] byteV = BitConverter.GetBytes(v);

        return BitConverter.ToInt32(byteV, 0);

    }

    /// <summary>
    /// Returns value when it lies strictly between the bounds, otherwise the nearer bound. For
    /// example, clamp(-5, 0, 10) is 0 and clamp(12, 0, 10) is 10.
    /// </summary>
    public static int clamp(int value, int min, int max)
    {
        int result = min;
        if (value > min && value < max)
        {
            result = value;
        }
        else if (value >= max)
        {
            result = max;
        }
        else if (value <= min)
        {
            result = min;
        }

        return result;
    }

    /// <summary>
    /// 根据类型判定类型是否为基类型
    /// </summary>
    public static bool TypeofBaseType(Type type)
    {
        // Covers exactly string, int, bool, float and byte; short is not a base type here.
        bool result = true;
        if (type == typeof(string))
        {
        }
        else if (type == typeof(int))
        { }
        else if (type == typeof(bool))
        { }
        else if (type == typeof(float))
        { }
        else if (type == typeof(byte))
        { }
        else
        {
            result = false;
        }
        return result;
    }
}
