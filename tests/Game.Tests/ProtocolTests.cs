/*
 * The protocol as both ends register it: every remote interface of Game.Shared gets its own type
 * id, every method is found by its name under its own id, and every argument and result type
 * goes through the message serializer and back, a subtype as itself where its base is declared.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Game.Battles.Datas;
using Game.Messages;
using Xunit;

namespace Game.Tests
{
    public class ProtocolTests
    {
        [Fact]
        public void EveryInterfaceRegistersAndItsValuesSerialize()
        {
            var assembly = typeof(IPlayer).Assembly;
            var types = new RemotingTypeCatchMgr();
            types.RegAssembly(assembly);
            // Each type marked with MsgType8Attribute must be found by the registry. Each of its
            // public methods must be found by name, with a method key equal to its
            // MsgMethodAttribute id.
            foreach (var type in assembly.GetTypes().Where(t => t.IsDefined(typeof(MsgType8Attribute), false)))
            {
                var remoting = types.FindByType(type);
                Assert.True(remoting != null, type.Name + " lost its type id");
                foreach (var method in type.GetMethods())
                {
                    var found = remoting.Find(method.Name);
                    Assert.True(found != null && found.id.mMethodKey == method.GetCustomAttribute<MsgMethodAttribute>().id, type.Name + "." + method.Name);
                    // Every parameter type and the return type, leaving out void, goes through its
                    // own BaseTypeSerializer.
                    foreach (var t in method.GetParameters().Select(p => p.ParameterType).Append(method.ReturnType).Where(t => t != typeof(void)))
                    {
                        // The sample value is an empty string, a zero-length array such as int[0],
                        // or a new default instance. Any other type must therefore be a value type
                        // or have a parameterless constructor.
                        var value = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t);
                        var serializer = new BaseTypeSerializer(t);
                        var stream = new MemoryStream();
                        serializer.Serialize(stream, value);
                        stream.Position = 0;
                        // Only the type of the value read back is checked, not its contents.
                        Assert.IsAssignableFrom(t, serializer.Deserialize(stream, null));
                    }
                }
            }
        }

        [Fact]
        public void BattlePlayersSentWhereTheBaseIsDeclaredArriveAsThemselves()
        {
            var types = new RemotingTypeCatchMgr();
            types.RegAssembly(typeof(IPlayer).Assembly);
            var scene = types.FindByType(typeof(IClientBattleScene));
            var stream = new MemoryStream();
            // Both calls are written into one stream and read back in the same order, and args is
            // reused as the array that Deserialize fills.
            var args = new object[] { new PlayerBattleAsyncData { pos = 3 } };
            scene.Find("CreateObject").inParamsSerializer.Serialize(stream, args);
            // CreateObjects is declared with a base-type array but is given a derived player,
            // which must come back as PlayerBattleAsyncData with pos 4.
            scene.Find("CreateObjects").inParamsSerializer.Serialize(stream, new object[] { new ObjectBattleAsyncData[] { new PlayerBattleAsyncData { pos = 4 } } });
            stream.Position = 0;
            scene.Find("CreateObject").inParamsSerializer.Deserialize(stream, args);
            Assert.Equal(3, Assert.IsType<PlayerBattleAsyncData>(args[0]).pos);
            scene.Find("CreateObjects").inParamsSerializer.Deserialize(stream, args);
            Assert.Equal(4, Assert.IsType<PlayerBattleAsyncData>(((ObjectBattleAsyncData[])args[0])[0]).pos);
        }
    }
}
