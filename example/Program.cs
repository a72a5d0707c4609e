// Does a game's part: creates AIClientInterface, calls Init() and then its calls.
// Usage: dotnet run --project example -- <player> <character> [base change]
using System;
using System.Globalization;
using TaiPE_Lib;

if (args.Length < 2)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- <player> <character> [base change]");
    return 1;
}

AIClientInterface ai = new AIClientInterface();
// Init runs first so that every later call on this one instance has it behind them.
ai.Init();

ai.SetPlayerNameXML(args[0]);
Console.WriteLine("Player " + args[0] + " has ID " + ai.GetPlayerIDXML(args[0]));
int[] playerIDs = null;
string[] playerNames = null;
// Both arrays start null and are filled through ref; the loop reads playerNames at each index of
// playerIDs, so the two are treated as parallel.
ai.GetAllPlayerInfoXML(ref playerIDs, ref playerNames);
Console.WriteLine("Players:");
for (int i = 0; i < playerIDs.Length; i++)
{
    Console.WriteLine("  " + playerIDs[i] + " " + playerNames[i]);
}

int charID = ai.GetCharacterIDXML(args[1]);
Console.WriteLine("Character " + args[1] + " has ID " + charID);
if (charID == -1)
{
    Console.WriteLine("There is no character named " + args[1]);
}
else
{
    float value;
    // Facets are asked for from 1 upward, and the loop stops at the first number for which -1
    // comes back.
    for (int facet = 1; (value = ai.GetFacetValueXML(facet, charID)) != -1; facet++)
    {
        Console.WriteLine("  facet " + facet + ": " + value);
    }
    int[] idFacet = null;
    int[] idPlayer = null;
    float[] values = null;
    Console.WriteLine("Players' values: " + ai.GetPlayerValueXML(charID, ref idFacet, ref idPlayer, ref values));
    // The null check lets the loop run zero times when the ref arrays are left unfilled; idPlayer
    // and values are read at the same index as idFacet.
    for (int i = 0; idFacet != null && i < idFacet.Length; i++)
    {
        Console.WriteLine("  facet " + idFacet[i] + ", player " + idPlayer[i] + ": " + values[i]);
    }
}

if (args.Length > 2)
{
    // The invariant culture makes "0.5" parse the same on any machine locale; a malformed number
    // throws here.
    ai.ChangeBaseChange(float.Parse(args[2], CultureInfo.InvariantCulture));
}
Console.WriteLine("Base change: " + ai.GetBaseChange());
return 0;
