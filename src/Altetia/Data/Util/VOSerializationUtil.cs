/*
 * Serializes and deserializes one data VO through a shared working dictionary.
 * SerializeToDictionary makes a new dictionary and calls the VO's SerializeProperties, which calls
 * back the SerializeX methods to fill it. DeserializeFromDictionary stores the given dictionary
 * and calls DeserializeProperties, which pulls fields out with the DeserializeX methods. Nested
 * VOs go through their own util recursively, and JSON text is produced and parsed with MiniJSON.
 * The helpers read m_SerializeHelper, so calling them before any pass has set it throws
 * NullReferenceException.
 */
using System;
using System.Collections.Generic;

using Altetia.MiniJSON;

using Altetia.Core;
using Altetia.Data.Constants;
using Altetia.Util;

namespace Altetia.Data.Util
{
    public class VOSerializationUtil : KAbstractDisposable
    {
        private Dictionary<string, object>  m_SerializeHelper;
        private VO.KAbstractDataVO          m_DataVO;

        public VOSerializationUtil(VO.KAbstractDataVO _vo)
        {
            m_DataVO = _vo;
        }

        public string SerializeToJSONString()
        {
            return Json.Serialize(SerializeToDictionary());
        }

        public Dictionary<string, object> SerializeToDictionary()
        {
            // Each call makes a fresh dictionary, so a dictionary returned earlier is not touched
            // by a later serialization.
            m_SerializeHelper = new Dictionary<string, object>();

            m_DataVO.SerializeProperties();

            return m_SerializeHelper;
        }        
        
        public void SerializeElement(string _key, object _data)
        {
            // Dictionary.Add throws ArgumentException if SerializeProperties writes the same key
            // twice.
            m_SerializeHelper.Add(_key, _data);
        }
        
        public void SerializeList<T>(string _key, List<T> _list)
        {
            m_SerializeHelper.Add(_key, _list);
        }

        public void SerializeDictionary<T>(string _key, Dictionary<string, T> _dict)
        {
            m_SerializeHelper.Add(_key, _dict);
        }

        public void SerializeElementVO(string _key, VO.KAbstractDataVO _vo)
        {
            // The nested VO must have opted into serialization, because its Serialization property
            // is otherwise null.
            m_SerializeHelper.Add(_key, _vo.Serialization.SerializeToDictionary());
        }

        public void SerializeListVO<T>(string _key, List<T> _list) where T : VO.KAbstractDataVO
        {
            List<Dictionary<string, object>> serializedList = new List<Dictionary<string, object>>();

            // A null list throws NullReferenceException here, while SerializeList would store the
            // null as it is.
            for (int j = 0; j < _list.Count; j++)
            {
                serializedList.Add(_list[j].Serialization.SerializeToDictionary());
            }

            m_SerializeHelper.Add(_key, serializedList);
        }

        public void SerializeDictionaryVO<T>(string _key, Dictionary<string, T> _dict) where T : VO.KAbstractDataVO
        {
            Dictionary<string, object> serializedDict = new Dictionary<string, object>();

            foreach (KeyValuePair<string, T> entry in _dict)
            {
                serializedDict.Add(entry.Key, entry.Value.Serialization.SerializeToDictionary());
            }

            m_SerializeHelper.Add(_key, serializedDict);
        }

        public void DeserializeFromJSONString(string _data)
        {
            // The JSON top level must be an object; an array or a plain value makes this cast
            // throw, and text that does not parse is reported as invalid.
            Dictionary<string, object> dict = (Dictionary<string, object>) Json.Deserialize(_data);

            if (dict == null)
            {
                throw new ArgumentException("Invalid JSON: " + _data);
            }

            DeserializeFromDictionary(dict);
        }

        public void DeserializeFromDictionary(Dictionary<string, object> _dict)
        {
            // The dictionary is kept by reference, not copied, and stays the source for later
            // DeserializeX calls until the next pass replaces it.
            m_SerializeHelper = _dict;

            m_DataVO.DeserializeProperties();
        }

        public List<T> DeserializeListVO<T>(string _key) where T : VO.KAbstractDataVO, new()
        {
            // The value under the key must be a List<object> whose items are Dictionary<string,
            // object>, the shapes a JSON parse yields. A missing key throws KeyNotFoundException,
            // unlike DeserializeElement.
            List<object> serializedList     = (List<object>) m_SerializeHelper[_key];
            int          count              = serializedList.Count;
            var          deserializedList   = new List<T>(count);

            for (int j = 0; j < count; j++)
            {
                T vo = new T();
                vo.Serialization.DeserializeFromDictionary((Dictionary<string, object>) serializedList[j]);

                deserializedList.Add(vo);
            }

            return deserializedList;
        }

        public Dictionary<string, T> DeserializeDictionaryVO<T>(string _key) where T : VO.KAbstractDataVO, new()
        {
            Dictionary<string, object>          serializedDict      = (Dictionary<string, object>) m_SerializeHelper[_key];
            Dictionary<string, T>               deserializedDict    = new Dictionary<string, T>();
            
            foreach (KeyValuePair<string, object> entry in serializedDict)
            {
                var vo = new T();
                vo.Serialization.DeserializeFromDictionary((Dictionary<string, object>) entry.Value);

                deserializedDict.Add(entry.Key, vo);
            }

            return deserializedDict;
        }

        public List<T> DeserializeList<T>(string _key)
        {
            List<object>    serializedList      = (List<object>) m_SerializeHelper[_key];
            int             count               = serializedList.Count;
            var             deserializedList    = new List<T>(count);

            for(int j = 0; j < count; j++)
            {
                // Convert.ChangeType turns each item into T, so a parsed number can come back as
                // int or float; a value outside T's range throws OverflowException.
                deserializedList.Add((T) Convert.ChangeType(serializedList[j], typeof(T)));
            }

            return deserializedList;
        }

        public Dictionary<string, T> DeserializeDictionary<T>(string _key)
        {
            Dictionary<string, object> serializedDict = (Dictionary<string, object>) m_SerializeHelper[_key];
            Dictionary<string, T> deserializedDict = new Dictionary<string, T>();

            foreach (KeyValuePair<string, object> entry in serializedDict)
            {
                deserializedDict.Add(entry.Key, (T)Convert.ChangeType(entry.Value, typeof(T)));
            }

            return deserializedDict;
        }

        public T DeserializeElementVO<T>(string _key) where T : VO.KAbstractDataVO, new()
        {
            T vo = new T();

            vo.Serialization.DeserializeFromDictionary((Dictionary<string, object>) m_SerializeHelper[_key]);

            return vo;
        }

        public T DeserializeElement<T>(string _key)
        {
            if (m_SerializeHelper.ContainsKey(_key))
            {
                // Example: a stored number 3 read as int gives 3, while a stored -1 read as uint
                // throws OverflowException. A stored null converts to null for string but throws
                // InvalidCastException for value types. A missing key logs a warning and returns
                // default(T), which is null for string and 0 or false for value types.
                return (T)Convert.ChangeType(m_SerializeHelper[_key], typeof(T));
            }
            else
            {
                Log.WTrace("Tried to deserialize element with key " + _key + " but it does not exist in the dictionary.", KLoggingGroups.GROUP_SERIALIZATION);
                return default(T);
            }
        }

        protected override void DisposeManaged()
        {
            // The working dictionary is the one handed out by SerializeToDictionary or given to
            // DeserializeFromDictionary, so it is let go and not cleared.
            if (m_SerializeHelper != null)
            {
                m_SerializeHelper = null;
            }

            m_DataVO = null;

            base.DisposeManaged();
        }

        protected override void DisposeUnmanaged()
        {
            base.DisposeUnmanaged();
        }
    }
}
