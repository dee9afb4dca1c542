// Stand-in for MsgPack's ObjectPacker: hands on to the MessagePack package, private serialized fields included.
using MessagePack;
using MessagePack.Resolvers;

namespace MsgPack
{
    public class ObjectPacker
    {
        static readonly MessagePackSerializerOptions Options = MessagePackSerializerOptions.Standard.WithResolver(ContractlessStandardResolverAllowPrivate.Instance);

        public byte[] Pack(object o)
        {
            return MessagePackSerializer.Serialize(o.GetType(), o, Options);
        }

        public T Unpack<T>(byte[] buf)
        {
            return MessagePackSerializer.Deserialize<T>(buf, Options);
        }
    }
}
