/*
 * These tests run AIClientInterface against table files in a temporary folder. The constructor
 * builds the folder, points both static Application paths at it and only then calls Init. Dispose
 * deletes the folder after each test. The paths are static, so parallel runs are turned off for
 * the whole assembly; otherwise one test's constructor could redirect another test's calls.
 */
using System;
using System.IO;
using TaiPE_Lib;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test works on a fresh copy of the shipped tables, with Application.dataPath pointed at it.
public class AIClientInterfaceTests : IDisposable
{
    /// <summary>
    /// A random name gives each test instance its own folder, so no test sees tables another one
    /// changed.
    /// </summary>
    private readonly string dataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    private readonly AIClientInterface ai = new AIClientInterface();

    public AIClientInterfaceTests()
    {
        string tables = Path.Combine(dataPath, "Resources", "Tables");
        Directory.CreateDirectory(tables);
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "Tables")))
        {
            File.Copy(file, Path.Combine(tables, Path.GetFileName(file)));
        }
        // These are set before Init, so that Init and the calls after it read the copied tables
        // and not the build output.
        Application.dataPath = dataPath;
        Application.persistentDataPath = dataPath;
        ai.Init();
    }

    public void Dispose()
    {
        Directory.Delete(dataPath, true);
    }

    [Fact]
    public void CharacterIDByName()
    {
        Assert.Equal(2, ai.GetCharacterIDXML("Tobin"));
        Assert.Equal(-1, ai.GetCharacterIDXML("Nobody"));
    }

    [Fact]
    public void FacetValueOfCharacter()
    {
        // Character 1's facet 2 is 35, while asking character 2 for facet 3 yields -1.
        Assert.Equal(35f, ai.GetFacetValueXML(2, 1));
        Assert.Equal(-1f, ai.GetFacetValueXML(3, 2));
    }

    [Fact]
    public void RegisteringAPlayerAddsItOnceAndListsIt()
    {
        string shippedPlayers = Path.Combine(dataPath, "Resources", "Tables", "xmltblPlayers.xml");
        string shipped = File.ReadAllText(shippedPlayers);
        ai.SetPlayerNameXML("Cleo");
        // The repeated name must not add a second row: the listing below still holds one Cleo, at
        // ID 3.
        ai.SetPlayerNameXML("Cleo");

        int[] ids = null;
        string[] names = null;
        ai.GetAllPlayerInfoXML(ref ids, ref names);
        Assert.Equal(new[] { 1, 2, 3 }, ids);
        Assert.Equal(new[] { "Ada", "Ben", "Cleo" }, names);
        Assert.Equal(3, ai.GetPlayerIDXML("Cleo"));
        // A built game's Resources can't be written: the shipped table stays as it is.
        Assert.Equal(shipped, File.ReadAllText(shippedPlayers));
        Assert.DoesNotContain("Cleo", File.ReadAllText(Path.Combine(dataPath, "xmltblPlayers.xml")));

        // The first player goes into an empty table.
        File.WriteAllText(Path.Combine(dataPath, "xmltblPlayers.xml"), new xmlDBInterface().encryptData("<tblPlayers />"));
        // With the player table replaced by an encrypted empty one, Dara is the first row and gets
        // ID 1.
        ai.SetPlayerNameXML("Dara");
        Assert.Equal(1, ai.GetPlayerIDXML("Dara"));
    }

    [Fact]
    public void PlayerValuesOfCharacter()
    {
        int[] facets = null;
        int[] players = null;
        float[] values = null;
        // Character 1 yields three entries in parallel arrays, matched index by index; the call
        // returns 1 for it and 0 for character 2.
        Assert.Equal(1, ai.GetPlayerValueXML(1, ref facets, ref players, ref values));
        Assert.Equal(new[] { 1, 2, 1 }, facets);
        Assert.Equal(new[] { 1, 1, 2 }, players);
        Assert.Equal(new[] { 55f, 40f, 60f }, values);
        Assert.Equal(0, ai.GetPlayerValueXML(2, ref facets, ref players, ref values));
    }
}
