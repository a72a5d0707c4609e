/*
 * Wraps an xmlDBInterface behind methods that look up characters, players and facet values in the
 * encrypted XML tables and register a player name. Init must run first: it creates the
 * xmlDBInterface that every XML method dereferences, so calling one earlier throws a
 * NullReferenceException. baseChange and bkgrndChangeFactor are adjustable settings held here.
 */
namespace TaiPE_Lib
{
    public class AIClientInterface
    {

        const float wMod = 0.5f;
        const float wModHigh = 0.75f;
        const float wHigh = 1;
        const float fScale = 100;
        const float elastH = 1.0f;
        const float elastMH = 0.65f;
        const float elastM = 0.5f;
        const float elastL = 0.15f;		

        private FacetObjects[] facetObject;
        private xmlDBInterface myXMLDB;
        private int aLength;
        private string responseType;
        private bool flagNoResult = false;
				//amount of change for base correlation values
        //amount of change based on background values
        float baseChange = 5.0f;		
        float bkgrndChangeFactor = 0.1f;
		
		
        public void Init()
        {
            myXMLDB = new xmlDBInterface();
        }

        public void ChangeBaseChange(float amount)
        {
            // Replaces the value outright; no range is checked.
            baseChange = amount;
        }

        public void ChangeBkgrndChange(float amount)
        {
            bkgrndChangeFactor = amount;
        }

        public float GetBaseChange()
        {
            return baseChange;
        }

        /***********************/
        /*
         * Begin XML database functions
         * 
         */

        public void SetPlayerNameXML(string playerName)
        {
            // Adds the name only when it is not already in the players table; the bool from
            // SetPlayerName is discarded.
            myXMLDB.SetPlayerName(playerName);
        }
        public float GetFacetValueXML(int facetID, int charID)
        {
            // Yields -1 when no row matches both charID and facetID.
            return myXMLDB.DoQueryValues("tblValues", "idChar", charID, "idFacet", facetID, "value");
        }

        public int GetCharacterIDXML(string charName)
        {
            return myXMLDB.GetCharacterID(charName);
        }

        public int GetPlayerIDXML(string playerName)
        {
            return myXMLDB.GetPlayerID(playerName);
        }

        public void GetAllPlayerInfoXML(ref int[] playerIDs, ref string[] playerNames)
        {
            myXMLDB.GetAllPlayerInfo(ref playerIDs, ref playerNames);
        }
        public int GetPlayerValueXML(int charID, ref int[] idFacet, ref int[] PlayerID, ref float[] value)
        {
            // Each character has its own player-values resource, e.g. charID 3 reads
            // Tables/xmltblPlayerValues3.
            string strTblName = "Tables/xmltblPlayerValues"+charID.ToString();
            // Returns 1 when rows were read, or 0 when the table holds none, in which case the ref
            // arrays keep whatever the caller passed in.
            return myXMLDB.GetPlayerValues(strTblName, ref idFacet, ref PlayerID, ref value);
        }

        /*
         * End XML database functions
         * 
         *******************/
    }
}
