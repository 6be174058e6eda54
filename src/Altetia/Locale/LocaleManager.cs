/*
 * Holds localized text entries and font data loaded from XML, and applies them to tk2dTextMesh
 * fields. AddLangXML parses TextItem nodes into LangVO entries keyed by their Key attribute, and
 * AddFontData registers fonts under the keys those entries name. SetText looks up an entry,
 * substitutes any {name} variables, and applies the text, the scale and, unless the font key is
 * "Default", the registered font before committing the mesh. The language and region codes come
 * from LocalePlugin when the object is constructed.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections.Generic;
using Altetia.Data.VO;
using Altetia.Util;
using Altetia.Plugins.Locale;

namespace Altetia.Locale
{
    /// <summary>
    /// The LocaleManager is an instance that we can "new" and "destroy".
    /// This will allow us to dump the asset for memory by unloading the LocaleManager.
    /// </summary>
    public class LocaleManager
    {
        public const string DEFAULT_LANGUAGE_CODE = "en";
        public const string DEFAULT_REGION_CODE = "US";

        /*
         * Variable tags and error strings
         */
        private const string VARIABLE_OPEN_TAG = "{";
        private const string VARIABLE_CLOSE_TAG = "}";
        /// <summary>
        /// Becomes the text of an entry whose node has no inner text, followed by the entry's key.
        /// </summary>
        private const string ERROR_NO_VALUE_FOUND = "ERROR: NO VALUE FOUND FOR ";

        private string m_LanguageCode;
        private string m_RegionCode;
        
        private Dictionary<string, LangVO> m_CopyLookup;
        private Dictionary<string, tk2dFontData> m_FontDataLookup;

        public LocaleManager()
        {
            m_CopyLookup = new Dictionary<string, LangVO>();
            m_FontDataLookup = new Dictionary<string, tk2dFontData>();

            Init();
        }

        public string LanguageCode
        {
            get
            {
                return m_LanguageCode;
            }
            set
            {
                // Stored lower-case, so "EN" reads back as "en". A null value throws a
                // NullReferenceException from ToLower.
                m_LanguageCode = value.ToLower();
            }
        }

        public string RegionCode
        {
            get
            {
                return m_RegionCode;
            }
            set
            {
                // Stored upper-case, so "us" reads back as "US".
                m_RegionCode = value.ToUpper();
            }
        }

        private void Init()
        {
            LanguageCode = LocalePlugin.GetLanguageCode();
            RegionCode = LocalePlugin.GetRegionCode();
        }

        public void AddLangXML(string _langXML)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the XML are not fetched.
            doc.XmlResolver = null;
            doc.LoadXml(_langXML);

            // Only TextItem elements directly under a LangManifest root are read; all other nodes
            // are ignored.
            XmlNodeList xmlNodeList = doc.SelectNodes("/LangManifest/TextItem");

            LangVO langVO;
            foreach (XmlNode node in xmlNodeList)
            {
                // A node without a Key attribute yields null, and the Dictionary calls below throw
                // ArgumentNullException for a null key.
                string key = XMLUtil.GetAttributeOrDefault<string>(node, "Key", null);

                // A key seen again, in the same or a later XML, updates the existing LangVO in
                // place, so the last definition wins.
                if (m_CopyLookup.ContainsKey(key))
                {
                    langVO = m_CopyLookup[key];
                }
                else
                {
                    langVO = new LangVO();
                    m_CopyLookup.Add(key, langVO);
                }

                langVO.Key = key;
                // Missing attributes fall back to the "Default" font key and a scale of 1.
                langVO.FontKey = XMLUtil.GetAttributeOrDefault<string>(node, "FontKey", "Default");
                langVO.FontScale = XMLUtil.GetAttributeOrDefault<float>(node, "FontScale", 1f);
                langVO.Value = XMLUtil.GetInnerTextOrDefault<string>(node, ERROR_NO_VALUE_FOUND + key);
            }
        }

        public void AddFontData(string key, tk2dFontData _fontData)
        {
            if (m_FontDataLookup.ContainsKey(key))
            {   
                // A second registration for the same key replaces the earlier font.
                m_FontDataLookup[key] = _fontData;
            }
            else
            {
                m_FontDataLookup.Add(key, _fontData);
            }
        }

        public void SetText(string key, tk2dTextMesh textField, Dictionary<string, string> variables = null)
        {
            if (!m_CopyLookup.ContainsKey(key))
            {
                // An unknown key throws instead of showing fallback text.
                throw new Exception("No Entry exists for key " + key);
            }

            LangVO vo = m_CopyLookup[key];
            textField.text = variables == null ? vo.Value : ReplaceVariables(vo.Value, variables);
            // The scale is applied to x and y with z fixed at 1; a FontScale of 1.5 gives (1.5,
            // 1.5, 1).
            textField.scale = new Vector3(vo.FontScale, vo.FontScale, 1f);

            if (vo.FontKey != "Default")
            {
                // Any key other than "Default" must have been registered through AddFontData, or
                // the indexer throws KeyNotFoundException. With "Default" the mesh keeps its
                // current font.
                textField.font = m_FontDataLookup[vo.FontKey];
            }
            
            // Commit makes the tk2dTextMesh apply the text, scale and font set above.
            textField.Commit();
        }

        private string ReplaceVariables(string input, Dictionary<string, string> variables)
        {
            foreach (KeyValuePair<string, string> variable in variables)
            {
                // Every "{key}" occurrence is replaced. For example, "Hi {name}" with name mapped
                // to "Ann" gives "Hi Ann". Replacements run in dictionary order, so a value
                // containing another tag can be replaced again by a later variable.
                input = input.Replace(VARIABLE_OPEN_TAG + variable.Key + VARIABLE_CLOSE_TAG, variable.Value);
            }
            return input;
        }
    }
} // namespace Altetia
