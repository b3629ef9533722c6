/*
 * Checks that a first launch writes an encrypted save holding default levels and music, then that
 * a saved sensitivity change is read back after relaunching.
 */
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void FirstStartWritesEncryptedDefaultsAndNextStartLoadsThem()
	{
		string path = Path.Combine(SaveDir, "data.xml");
		Assert.True(Data._FirstGameExecution);
		XmlDocument doc = new XmlDocument();
		doc.Load(path);
		// Plain level markup must not appear in the stored text, so it is encrypted.
		Assert.DoesNotContain("<level", doc.DocumentElement.InnerText);
		string plain = DataManager.Decrypt(doc.DocumentElement.InnerText);
		Assert.Contains("<level world=\"0\" number=\"0\" score=\"0\" state=\"Unblocked\" />", plain);
		Assert.Contains("<level world=\"0\" number=\"1\" score=\"0\" state=\"Locked\" />", plain);
		Assert.Contains("<music>True</music>", plain);

		Data.sensitivity = 0.4f;
		Data.SaveData();
		Launch();
		// After Launch, the saved file is expected to be loaded instead of defaults.
		Assert.False(Data._FirstGameExecution);
		Assert.Equal(0.4f, Data.sensitivity);
		Assert.Equal(levelState.Locked, Data.levelsInfo[0][1].state);
	}
}
