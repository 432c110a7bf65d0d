using System.IO;
using UnityEngine;

/// <summary>
/// Reads the settings file from Application.persistentDataPath at Awake and writes it on SaveConfig.
/// </summary>
public class ConfigSaver : MonoBehaviour
{
	public static ConfigSaver instance;

	public SerializedConfig configuration;

	public bool ConfigExists { get; private set; }

	private string ConfigPath => Path.Combine(Application.persistentDataPath, "config.json");

	void Awake()
	{
		instance = this;
		// Without a file the configuration starts new and ConfigExists stays false.
		ConfigExists = File.Exists(ConfigPath);
		configuration = ConfigExists ? JsonUtility.FromJson<SerializedConfig>(File.ReadAllText(ConfigPath)) : new SerializedConfig();
	}

	public void SaveConfig()
	{
		File.WriteAllText(ConfigPath, JsonUtility.ToJson(configuration));
	}
}
