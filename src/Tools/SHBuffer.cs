/*
 * Converts between byte arrays and fixed-layout structures through the Marshal class, and adds raw
 * byte copying, deep cloning by XML round trip and creation of zero-filled structures. copy pins a
 * byte buffer sized to T and reads a T from it; malloc reuses copy on an all-zero buffer;
 * StructToBytes goes the other way through unmanaged heap memory.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Xml.Serialization;

namespace UWPAdvance.Tools
{
    public static class SHBuffer
    {
        public static T copy<T>(byte[] src, int dstOffset)
        {
            byte[] dstBytes = new byte[Marshal.SizeOf(typeof(T))];
            // Copies at most sizeof(T) bytes from the offset; if src is shorter, the tail stays
            // zero, e.g. an 8-byte T, a 20-byte src and offset 16 give srcCount 4 and four
            // trailing zero bytes. An offset past src.Length makes the count negative, and
            // BlockCopy then throws.
            int srcCount = src.Length - dstOffset;
            if (srcCount > dstBytes.Length)
                srcCount = dstBytes.Length;
            Buffer.BlockCopy(src, dstOffset, dstBytes, 0, srcCount);
            // Pinning stops the garbage collector from moving the array while PtrToStructure reads
            // from its raw address.
            GCHandle handle = GCHandle.Alloc(dstBytes, GCHandleType.Pinned);
            try
            {
                IntPtr dstPtr = handle.AddrOfPinnedObject();
                return (T)Marshal.PtrToStructure(dstPtr, typeof(T));
            }
            finally
            {
                // Runs in finally so the pin is released even when PtrToStructure throws.
                handle.Free();
            }
        }

        public static int getLength<T>()
        {
            return Marshal.SizeOf(typeof(T));
        }

        /// <summary>
        /// The size comes from the runtime object, so structObj must be a marshalable structure or
        /// formatted class.
        /// </summary>
        public static byte[] StructToBytes(Object structObj)
        {
            //得到结构体的大小
            int size = Marshal.SizeOf(structObj);
            //创建byte数组
            byte[] bytes = new byte[size];
            //分配结构体大小的内存空间
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            //将结构体拷到分配好的内存空间
            Marshal.StructureToPtr(structObj, structPtr, false);
            //从内存空间拷贝到byte数组
            Marshal.Copy(structPtr, bytes, 0, size);
            //释放内存空间
            Marshal.FreeHGlobal(structPtr);
            //返回byte数组
            return bytes;
        }

        /// <summary>
        /// Takes the destination first, like C memcpy, and reorders the arguments for BlockCopy;
        /// offsets and len count bytes.
        /// </summary>
        public static void memcpy(byte[] dst, int dstOffset, byte[] src, int srcOffset, int len)
        {
            Buffer.BlockCopy(src, srcOffset, dst, dstOffset, len);
        }

        /// <summary>
        /// T must be serializable by XmlSerializer, and only members it writes survive the round
        /// trip.
        /// </summary>
        public static T DeepCopyByXml<T>(T obj)
        {
            object retval;
            using (MemoryStream ms = new MemoryStream())
            {
                //序列化成流
                XmlSerializer xml = new XmlSerializer(typeof(T));
                xml.Serialize(ms, obj);
                // Rewinds so Deserialize reads the XML just written from its start.
                ms.Seek(0, SeekOrigin.Begin);
                //反序列化成对象
                retval = xml.Deserialize(ms);
                ms.Close();
            }
            return (T)retval;
        }

        /// <summary>
        /// Returns a T whose marshaled fields all read as zero.
        /// </summary>
        public static T malloc<T>()
        {
            //创建byte数组
            byte[] bytes = new byte[Marshal.SizeOf(typeof(T))];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = 0;
            }
            return copy<T>(bytes, 0);
        }
    }
}
