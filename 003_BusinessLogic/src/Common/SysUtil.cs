using System.IO;
using System.Data;
using System.Xml.Serialization;

namespace Tiger.Common
{
    /// <summary>
    /// 工具函数: 数字判断, 从字节 (XML) 还原 DataSet 与对象
    /// </summary>
    public static class SysUtil
    {
        /// <summary>是否为数字</summary>
        public static bool IsNumeric(string value)
        {
            return SystemFunction.IsNumeric(value);
        }

        /// <summary>从 WriteXml 写出的字节还原类型化 DataSet</summary>
        public static T DeserializeDataSet<T>(byte[] data) where T : DataSet, new()
        {
            T ds = new T();
            using (MemoryStream stream = new MemoryStream(data))
            {
                ds.ReadXml(stream);
            }
            return ds;
        }

        /// <summary>从 XmlSerializer 写出的字节还原对象 (DataTable 也是如此写出)</summary>
        public static T DeserializeObject<T>(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }
}
