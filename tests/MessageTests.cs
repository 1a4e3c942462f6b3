// The packet library: layouts parsed and loaded from the resources folder Message, structs through
// MessageBundle, big-endian MessageData with beans, and the room packet's op code head.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Layouts, structs, arrays and beans are written to bytes and read back, and each error case must
/// throw MessageParserException.
/// </summary>
public class MessageTests
{
    /// <summary>Registers the layouts in tests/Data/Message (Item, Player), then puts the resources folder back.</summary>
    public MessageTests()
    {
        // The constructor walks up from the test binary's folder to the first parent that has
        // tests/Data/Message. It points the resources folder there just for Init, then restores it
        // so other tests still load the game's resources.
        string resources = EngineHost.ResourcesFolder;
        for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            string path = Path.Combine(dir.FullName, "tests", "Data");
            if (Directory.Exists(Path.Combine(path, "Message")))
            {
                EngineHost.ResourcesFolder = path;
                break;
            }
        }
        MessageLoader.Init();
        EngineHost.ResourcesFolder = resources;
    }

    static MessageStruct Item(string title, short count, float weight, bool used)
    {
        // Fields are set by name. Each Put type must match the layout's field type, as the "put
        // under a wrong type" case shows.
        MessageStruct item = MessageStruct.CreateMessageStruct("Item");
        item.PutString("title", title);
        item.PutShort("count", count);
        item.PutFloat("weight", weight);
        item.PutBool("used", used);
        return item;
    }

    static void AssertItem(MessageStruct item, string title, short count, float weight, bool used)
    {
        Assert.Equal(title, item.GetString("title"));
        Assert.Equal(count, item.GetShort("count"));
        Assert.Equal(weight, item.GetFloat("weight"));
        Assert.Equal(used, item.GetBool("used"));
    }

    [Fact]
    public void LayoutTextParsesIntoItsFields()
    {
        // Leading spaces are accepted and field types are kept as written. A generic keeps "List"
        // as its type and the argument through GetGenerice. An unregistered type such as Other is
        // kept by name.
        MessageCacheType layout = MessageParser.ParseSingleContent("  message Name { int a; string b; List<int> c; Other d; }");
        Assert.Equal("Name", layout.messageName);
        Assert.Equal(new List<string> { "a", "b", "c", "d" }, layout.GetParameterNames());
        Assert.Equal(new[] { "int", "string", "List", "Other" }, layout.GetParameterNames().ConvertAll(layout.GetParameterType));
        Assert.Equal("int", layout.GetGenerice("c"));
    }

    [Fact]
    public void LoaderRegistersTheLayoutsInTheMessageFolder()
    {
        // Fields come back in their declared order. An unknown layout name gives null, not an
        // exception.
        MessageCacheType player = MessageLoader.GetMessgeStruct("Player");
        Assert.Equal(new List<string> { "id", "name", "scores", "items", "best" }, player.GetParameterNames());
        Assert.Equal("Item", player.GetGenerice("items"));
        Assert.Equal("Item", player.GetParameterType("best"));
        Assert.Equal("short", MessageLoader.GetMessgeStruct("Item").GetParameterType("count"));
        Assert.Null(MessageLoader.GetMessgeStruct("Nobody"));
    }

    [Fact]
    public void StructThroughBundleReadsBackTheSameValues()
    {
        // The struct covers a negative int, a non-ASCII string, an int list, a list of Item
        // structs and a nested struct.
        MessageStruct player = MessageStruct.CreateMessageStruct("Player");
        player.PutInt("id", -70000);
        player.PutString("name", "玩家 one");
        MessageArray scores = MessageArray.CreateMessageArray("int");
        scores.AddInt(7);
        scores.AddInt(-9);
        player.PutMessageArray("scores", scores);
        MessageArray items = MessageArray.CreateMessageArray();
        items.AddMessageStruct(Item("pen", 3, 1.5f, true));
        items.AddMessageStruct(Item("", -2, -0.25f, false));
        player.PutMessageArray("items", items);
        player.PutMessageStruct("best", Item("cup", 300, 2f, true));

        // The bytes are loaded into a new bundle, and PacketMessageStruct reads them back by
        // layout name.
        byte[] bytes = MessageBundle.CreateMessageBundle(player).ToDataBytes();
        MessageBundle bundle = MessageBundle.CreateMessageBundle(bytes);
        MessageStruct read = bundle.PacketMessageStruct("Player");

        Assert.Equal(-70000, read.GetInt("id"));
        Assert.Equal("玩家 one", read.GetString("name"));
        MessageArray readScores = read.GetMessageArray("scores");
        Assert.Equal(2, readScores.Count);
        Assert.Equal(7, readScores.GetInt(0));
        Assert.Equal(-9, readScores.GetInt(1));
        MessageArray readItems = read.GetMessageArray("items");
        Assert.Equal(2, readItems.Count);
        AssertItem(readItems.GetMessageStruct(0), "pen", 3, 1.5f, true);
        AssertItem(readItems.GetMessageStruct(1), "", -2, -0.25f, false);
        AssertItem(read.GetMessageStruce("best"), "cup", 300, 2f, true);
        // All bytes were used up, so reading one more byte runs past the end and throws.
        Assert.Throws<IndexOutOfRangeException>(() => bundle.GetByte());
    }

    /// <summary>
    /// Each entry is looked up by its name in ErrorsThrowMessageParserException.
    /// </summary>
    static readonly Dictionary<string, Action> errors = new Dictionary<string, Action>
    {
        { "wrong keyword", () => MessageParser.ParseSingleContent("messages Name { int a; }") },
        { "repeated field", () => MessageParser.ParseSingleContent("message Name { int a; string a; }") },
        { "put under a wrong type", () => MessageStruct.CreateMessageStruct("Player").PutString("id", "1") },
        { "read under a wrong type", () => MessageBundle.CreateMessageBundle(new byte[] { 0, 0, 0, 1 }).PacketMessageStructByContent("message P { int id; }").GetFloat("id") },
        { "unknown nested type", () =>
            {
                // The two ints supply bytes for a and m, but Missing is not a registered layout.
                MessageData data = new MessageData();
                data.AddInt(5);
                data.AddInt(6);
                MessageBundle.CreateMessageBundle(data.ToDataBytes()).PacketMessageStructByContent("message Holder { int a; Missing m; }");
            }
        },
        { "mixed list", () =>
            {
                // An array typed as int must refuse a string.
                MessageArray list = MessageArray.CreateMessageArray("int");
                list.AddInt(1);
                list.AddString("2");
            }
        },
    };

    [Theory]
    [InlineData("wrong keyword")]
    [InlineData("repeated field")]
    [InlineData("put under a wrong type")]
    [InlineData("read under a wrong type")]
    [InlineData("unknown nested type")]
    [InlineData("mixed list")]
    public void ErrorsThrowMessageParserException(string error)
    {
        Assert.Throws<MessageParserException>(errors[error]);
    }

    [Fact]
    public void PrimitivesRoundTripBigEndian()
    {
        MessageData data = new MessageData();
        data.AddInt(258);
        data.AddInt(-2);
        data.AddShort(-2);
        data.AddFloat(1f);
        data.AddFloat(-3.75f);
        data.AddString("ab");
        data.AddString("数独");
        data.AddString("");
        data.addBoolean(true);
        data.addBoolean(false);
        byte[] bytes = data.ToDataBytes();

        // 0,0,1,2 is 258 (256 + 2), FF FF FF FE is the int -2, and FF FE is the short -2. 3F 80 00
        // 00 is 1f in IEEE 754, with the most significant byte first. Bytes 14 to 17 (-3.75f) are
        // not checked.
        Assert.Equal(new byte[] { 0, 0, 1, 2, 0xFF, 0xFF, 0xFF, 0xFE, 0xFF, 0xFE, 0x3F, 0x80, 0, 0 }, bytes[..14]);
        // A string is written as a two-byte length followed by its UTF-8 bytes. "ab" gives 0,2
        // then 'a','b', and "数独" gives a length of 6 because each character takes three UTF-8
        // bytes.
        Assert.Equal(new byte[] { 0, 2, (byte)'a', (byte)'b', 0, 6 }, bytes[18..24]);
        // The last four bytes are the empty string's 0,0 length, then true as 1 and false as 0.
        Assert.Equal(new byte[] { 0, 0, 1, 0 }, bytes[30..]);
        MessageData read = MessageData.CreateMessage(bytes);
        Assert.Equal(258, read.GetInt());
        Assert.Equal(-2, read.GetInt());
        Assert.Equal(-2, read.GetShort());
        Assert.Equal(1f, read.GetFloat());
        Assert.Equal(-3.75f, read.GetFloat());
        Assert.Equal("ab", read.GetString());
        Assert.Equal("数独", read.GetString());
        Assert.Equal("", read.GetString());
        Assert.True(read.getBoolean());
        Assert.False(read.getBoolean());
        // Reading must leave the bytes that ToDataBytes returns unchanged.
        Assert.Equal(bytes, read.ToDataBytes());
    }

    [Fact]
    public void BeanAndListOfBeansRoundTrip()
    {
        // A bean with a nested bean and a list of beans is written, then a List<Bnuser>. The
        // trailing int 77 proves the reads stop exactly where the list ends.
        Intlevel2 board = new Intlevel2 { state = "2" };
        board.intlevel = new Intlevel { nid = 9, ttime = 14, usernum = 3, ptime = 65, levelCode = -12345 };
        board.list.Add(new IntlevelUser { index = 0, uid = 11, nikename = "甲", avatar = 2, time = 65 });
        board.list.Add(new IntlevelUser { index = 1, uid = 12, nikename = "b", avatar = 5, time = 80 });
        List<Bnuser> users = new List<Bnuser>
        {
            new Bnuser { uid = 1, nikename = "one", phoneip = "p1", avatar = 3, glod = 100 },
            new Bnuser { uid = 2, nikename = "", phoneip = "p2", avatar = 0, glod = -1 },
        };
        MessageData data = new MessageData();
        data.AddBean(board);
        data.AddObject(users);
        data.AddInt(77);

        MessageData read = MessageData.CreateMessage(data.ToDataBytes());
        Intlevel2 board2 = new Intlevel2();
        // Values are read in the order they were written: bean, then list, then int.
        read.Packet2Bean(board2);
        List<Bnuser> users2 = new List<Bnuser>();
        read.Pakcet2Object(users2);

        Assert.Equal("2", board2.state);
        Assert.Equal(new[] { 9, 14, 3, 65, -12345 }, new[] { board2.intlevel.nid, board2.intlevel.ttime, board2.intlevel.usernum, board2.intlevel.ptime, board2.intlevel.levelCode });
        Assert.Equal(2, board2.list.Count);
        Assert.Equal(new object[] { 1, 12, "b", 5, 80 }, new object[] { board2.list[1].index, board2.list[1].uid, board2.list[1].nikename, board2.list[1].avatar, board2.list[1].time });
        Assert.Equal("甲", board2.list[0].nikename);
        Assert.Equal(2, users2.Count);
        Assert.Equal(new object[] { 1, "one", "p1", 3, 100 }, new object[] { users2[0].uid, users2[0].nikename, users2[0].phoneip, users2[0].avatar, users2[0].glod });
        Assert.Equal(new object[] { 2, "", "p2", 0, -1 }, new object[] { users2[1].uid, users2[1].nikename, users2[1].phoneip, users2[1].avatar, users2[1].glod });
        Assert.Equal(77, read.GetInt());
    }

    [Fact]
    public void StructWithBytesRoundTripsAndALayoutNamedWithListParses()
    {
        string layout = "message Bag { byte kind; List<byte> codes; int after; }";
        // A struct can be built straight from parsed layout text, without registering it. The
        // value 250 is above 127, so it checks that a byte keeps its full range.
        MessageStruct bag = new MessageStruct(MessageParser.ParseSingleContent(layout));
        bag.PutByte("kind", 9);
        MessageArray codes = MessageArray.CreateMessageArray("byte");
        codes.AddByte(5);
        codes.AddByte(250);
        bag.PutMessageArray("codes", codes);
        bag.PutInt("after", 77);

        MessageBundle bundle = MessageBundle.CreateMessageBundle(MessageBundle.CreateMessageBundle(bag).ToDataBytes());
        AMessageStruct read = bundle.PacketMessageStructByContent(layout);

        Assert.Equal(9, read.GetByte("kind"));
        // PacketMessageStructByContent returns AMessageStruct, so a cast is needed to reach
        // GetMessageArray.
        MessageArray readCodes = ((MessageStruct)read).GetMessageArray("codes");
        Assert.Equal(new byte[] { 5, 250 }, new[] { readCodes.GetByte(0), readCodes.GetByte(1) });
        Assert.Equal(77, read.GetInt("after"));
        // A type named ItemList starts with "List" but is kept as a plain type name, not read as a
        // generic list.
        Assert.Equal("ItemList", MessageParser.ParseSingleContent("message Box { ItemList all; }").GetParameterType("all"));
    }

    public class Grid
    {
        /// <summary>
        /// Grid mixes a list of lists with two fields left null and a plain int after them.
        /// </summary>
        public List<List<int>> rows = new List<List<int>>();
        public Intlevel board;
        public List<Bnuser> users;
        public int after;
    }

    [Fact]
    public void BeanWithListsOfListsAndNullFieldsRoundTrips()
    {
        MessageData data = new MessageData();
        // board and users are left null. As the asserts check, they come back as a bean with
        // levelCode 0 and as an empty list, not as null.
        data.AddBean(new Grid { rows = { new List<int> { 1, 2 }, new List<int> { 3 } }, after = 77 });
        List<List<int>> lists = new List<List<int>> { new List<int> { 4, 5 } };
        // The same list is written twice. It is read once by Packet2Array, which gives a
        // one-element array of List<int>, and once by Pakcet2ObjectRef into a fresh list.
        data.AddObject(lists);
        data.AddObject(lists);
        data.AddInt(78);

        MessageData read = MessageData.CreateMessage(data.ToDataBytes());
        Grid grid = new Grid();
        read.Packet2Bean(grid);
        object[] array = read.Packet2Array(typeof(List<int>));
        List<List<int>> lists2 = new List<List<int>>();
        read.Pakcet2ObjectRef(lists2);

        Assert.Equal(new[] { new List<int> { 1, 2 }, new List<int> { 3 } }, grid.rows);
        Assert.Equal(0, grid.board.levelCode);
        Assert.Empty(grid.users);
        Assert.Equal(77, grid.after);
        Assert.Equal(lists[0], Assert.Single(array));
        Assert.Equal(lists, lists2);
        Assert.Equal(78, read.GetInt());
    }

    [Fact]
    public void RoomPacketKeepsItsOpCodeApartFromItsBody()
    {
        BerryServer.MessageData message = new BerryServer.MessageData();
        message.AddObject(new Bnuser2 { numid = 42, level = 3, list = { new Bnuser2Player { UID = 7, name = "x", score = 9 } } });
        // The op code is set after the body, yet it is byte 0 of the output. Built from those
        // bytes, the message hands back the op code and reads the body from after it.
        message.SetOperationCode((byte)BerryServer.Lib.LobbyOperationCode.Server_StratGame);
        byte[] bytes = message.ToDataBytes();
        Assert.Equal((byte)BerryServer.Lib.LobbyOperationCode.Server_StratGame, bytes[0]);

        BerryServer.MessageData received = new BerryServer.MessageData(bytes);
        Assert.Equal((byte)BerryServer.Lib.LobbyOperationCode.Server_StratGame, received.GetOperationCode());
        Bnuser2 duel = new Bnuser2();
        received.Pakcet2Object(duel);
        Assert.Equal(42, duel.numid);
        Assert.Equal(3, duel.level);
        Assert.Equal(7, duel.list[0].UID);
        Assert.Equal("x", duel.list[0].name);
        Assert.Equal(9, duel.list[0].score);
    }
}
