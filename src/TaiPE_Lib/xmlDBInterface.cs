/*
 * Reads game tables shipped as Unity TextAssets whose text is Base64 of Rijndael-encrypted XML,
 * decrypts them and queries elements and attributes. Every query reloads and decrypts its table on
 * each call, so nothing is cached between calls. Player-table reads go through LoadPlayersTable,
 * which prefers the copy SetPlayerName writes under persistentDataPath, so GetPlayerID and
 * GetAllPlayerInfo see players added at run time. encryptData and decryptData share key, mode and
 * padding, which is what lets a written file be read back.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;

/*
 * Begin xmlDBInterface
 */
namespace TaiPE_Lib
{
    class xmlDBInterface
    {

        /// <summary>
        /// Shared by the XmlDocument-based queries; each LoadXml replaces its whole content. A null
        /// resolver stops external resources from being fetched while parsing.
        /// </summary>
        private XmlDocument xmlDoc = new XmlDocument { XmlResolver = null };

        public int GetCharacterID(string charName)
        {
            // Stays -1 when no Character has this Name; the loop never breaks, so with duplicate
            // names the last match's ID wins.
            int charID = -1;

            // Resources.Load yields null for a missing resource, and the following .text then
            // throws.
            TextAsset xmlFile = Resources.Load("Tables/xmltblCharacter") as TextAsset;
            string xmlText = decryptData(xmlFile.text);

            xmlDoc.LoadXml(xmlText);
            XmlNodeList xmlCharacters = xmlDoc.GetElementsByTagName("Character");
            foreach (XmlNode n in xmlCharacters)
            {

                // GetNamedItem returns null when the attribute is absent, so a Character without
                // Name or ID throws here.
                if (n.Attributes.GetNamedItem("Name").Value == charName)
                {
                    charID = Convert.ToInt32(n.Attributes.GetNamedItem("ID").Value);
                }

            }
            return charID;
        }

        public int GetPlayerID(string playerName)
        {
            // Stays -1 when no player matches; as with characters, the last duplicate name wins.
            int plyrID = -1;

            string xmlText = decryptData(LoadPlayersTable());

            xmlDoc.LoadXml(xmlText);
            XmlNodeList xmlPlayers = xmlDoc.GetElementsByTagName("Player");

            foreach (XmlNode n in xmlPlayers)
            {
                if (n.Attributes.GetNamedItem("Name").Value == playerName)
                {
                    plyrID = Convert.ToInt32(n.Attributes.GetNamedItem("ID").Value);
                }
            }
            return plyrID;
        }

        public float DoQueryValues(string tblName, string idColName, int idNum, string idColName2, int idNum2, string returnColName)
        {
            // Matching is positional: a row counts only if its first child is named idColName with
            // text equal to idNum, and its second child is named idColName2 with text equal to
            // idNum2. For idChar 2 and idFacet 5, a row of idChar 2, idFacet 5, value 0.4 returns
            // 0.4; no match leaves -1.
            float returnValue = -1;

            TextAsset xmlFile = Resources.Load("Tables/xmltblValues") as TextAsset;
            string xmlText = decryptData(xmlFile.text);

            xmlDoc.LoadXml(xmlText);
            XmlNodeList xmlAllValues = xmlDoc.GetElementsByTagName("idValues");
            foreach (XmlNode n in xmlAllValues)
            {
                if (n.ChildNodes.Item(0).Name == idColName)
                {
                    // Compares text to the integer's ToString, so padded text such as 02 does not
                    // match 2.
                    if (n.ChildNodes.Item(0).InnerText == idNum.ToString())
                    {
                        if (n.ChildNodes.Item(1).Name == idColName2)
                        {
                            if (n.ChildNodes.Item(1).InnerText == idNum2.ToString())
                            {
                                // The third child holds the value; it is parsed with the current
                                // culture's number format, and break makes the first matching row
                                // win.
                                returnValue = Convert.ToSingle(n.ChildNodes.Item(2).InnerText);
                                break;
                            }
                        }
                    }
                }
            }
            return returnValue;
        }

        public void GetAllPlayerInfo(ref int[] playerIDs, ref string[] playerNames)
        {
            string xmlText = decryptData(LoadPlayersTable());

            xmlDoc.LoadXml(xmlText);
            XmlNodeList xmlAllPlayerData = xmlDoc.GetElementsByTagName("Player");
            // Arrays are sized to the Player count, so an empty table hands back zero-length
            // arrays.
            int count = xmlAllPlayerData.Count;

            int[] tempPlayerIDs = new int[count];
            string[] tempPlayerNames = new string[count];

            int ctr = 0;
            foreach (XmlNode n in xmlAllPlayerData)
            {
                tempPlayerIDs[ctr] = Convert.ToInt32(n.Attributes.GetNamedItem("ID").Value);
                tempPlayerNames[ctr] = n.Attributes.GetNamedItem("Name").Value;
                ctr++;
            }
            // The caller's arrays are replaced, not filled in place.
            playerIDs = tempPlayerIDs;
            playerNames = tempPlayerNames;
        }

        public int GetPlayerValues(string tableName, ref int[] idFacet, ref int[] PlayerID, ref float[] value)
        {
            TextAsset xmlFile = Resources.Load(tableName) as TextAsset;
            string xmlText = decryptData(xmlFile.text);

            XElement xmlAllPlayerValues;

            using (StringReader reader = new StringReader(xmlText))
                xmlAllPlayerValues = XElement.Load(reader);

            // Entries with no idPlayerValues element leave the ref arguments untouched and return
            // 0.
            if (xmlAllPlayerValues.Descendants("idPlayerValues").Count() > 0)
            {
                int[] tempIdFacet = new int[xmlAllPlayerValues.Descendants("idPlayerValues").Count()];
                int[] tempPlayerID = new int[xmlAllPlayerValues.Descendants("idPlayerValues").Count()];
                float[] tempValue = new float[xmlAllPlayerValues.Descendants("idPlayerValues").Count()];

                    // The three arrays are parallel: index i of each comes from the same
                    // idPlayerValues element.
                    int ii = 0;
                    foreach (XElement idPlayerValues in xmlAllPlayerValues.Descendants("idPlayerValues"))
                    {
                        // A missing idFacet, idPlayer or plyrValue child makes Element return null
                        // and .Value throw.
                        tempIdFacet[ii] = Convert.ToInt32(idPlayerValues.Element("idFacet").Value);
                        tempPlayerID[ii] = Convert.ToInt32(idPlayerValues.Element("idPlayer").Value);
                        tempValue[ii] = Convert.ToSingle(idPlayerValues.Element("plyrValue").Value);
                        ii++;
                    }
                    idFacet = tempIdFacet;
                    PlayerID = tempPlayerID;
                    value = tempValue;
                    return 1;
                    
            }
            else
            {
                return 0;
            }
        }

        public bool SetPlayerName(string pName)
        {
            // Returns true only when a player was added; an existing name logs a warning, writes
            // nothing and returns false.
            bool boolExists = false;
            bool result = false;
            string xmlText = decryptData(LoadPlayersTable());
            XElement xmlAllPlayers;
            using (StringReader reader = new StringReader(xmlText))
                xmlAllPlayers = XElement.Load(reader);

            var query = from Player in xmlAllPlayers.Descendants("Player")
                        where (string)Player.Attribute("Name") == pName
                        select Player;

            foreach (XElement element in query)
            {
                boolExists = true;
                Debug.LogWarning("element exists!");
            }

            if (!boolExists)
            {
                // The (int?) cast gives null for a Player without ID, and Max over no values gives
                // null, so an empty table yields ID 1; IDs 1, 2 and 5 yield 6.
                int maxID = (xmlAllPlayers.Descendants("Player").Max(x => (int?)x.Attribute("ID")) ?? 0) + 1;
                XDocument playerDoc;
                // Parsed again as an XDocument so the new element can be appended under the
                // tblPlayers root.
                using (StringReader read = new StringReader(xmlText))
                    playerDoc = XDocument.Load(read);

                var newPlayer = new XElement("Player");
                newPlayer.Add(new XAttribute("ID", maxID));
                newPlayer.Add(new XAttribute("Name", pName));
                // Element finds tblPlayers only as the document's root; any other root name gives
                // null and this throws.
                playerDoc.Element("tblPlayers").Add(newPlayer);

                xmlText = encryptData(playerDoc.ToString());
                // Overwrites the whole stored table with the re-encrypted document.
                File.WriteAllText(PlayersFile, xmlText);
                result = true;
            }

            return result;
        }

        // Where SetPlayerName keeps the players' table: a built game's Resources can't be written.
        private static string PlayersFile => Application.persistentDataPath + "/xmltblPlayers.xml";

        // The players' table as last written, else as shipped.
        private string LoadPlayersTable()
        {
            // Both branches return still-encrypted text; callers decrypt it.
            if (File.Exists(PlayersFile))
            {
                return File.ReadAllText(PlayersFile);
            }
            TextAsset xmlFile = Resources.Load("Tables/xmltblPlayers") as TextAsset;
            return xmlFile.text;
        }

        /// <summary>
        /// Encrypts the UTF-8 text in ECB mode with PKCS7 padding to whole 16-byte blocks, then
        /// Base64-encodes it; 20 bytes of text become 32 cipher bytes and 44 Base64 characters.
        /// </summary>
        public string encryptData(string toEncrypt)
        {
            byte[] keyArray = UTF8Encoding.UTF8.GetBytes("12345678901234567890123456789012");
            byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);
            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;
            ICryptoTransform cTransform = rDel.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }
        /// <summary>
        /// Reverses encryptData; text that is not Base64 throws a FormatException, and data made
        /// with another key or padding throws a CryptographicException.
        /// </summary>
        public string decryptData(string toDecrypt)
        {
            byte[] keyArray = UTF8Encoding.UTF8.GetBytes("12345678901234567890123456789012");
            byte[] toDecryptArray = Convert.FromBase64String(toDecrypt);
            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;
            ICryptoTransform cTransform = rDel.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
            return UTF8Encoding.UTF8.GetString(resultArray);
        }
    }
}
//END xmlDBInterface
