/*
 * Holds one ComputerBotStart per difficulty level and exposes each level's resources; copyTo
 * builds new start objects for all four levels through the ComputerBotStart copy constructor.
 */
using System;

[Serializable]
public class ComputerBotPrefs {
	public ComputerBotStart easy;
	public ComputerBotStart normal;
	public ComputerBotStart hard;
	public ComputerBotStart nightMare;

	public ComputerBotPrefs () {}

	/// <summary>
	/// Throws NullReferenceException if any level is null, because the copy constructor reads
	/// inst.resources.
	/// </summary>
	public virtual ComputerBotPrefs copyTo () {
		ComputerBotPrefs botPrefs = new ComputerBotPrefs();
		botPrefs.easy = new ComputerBotStart(easy);
		botPrefs.normal = new ComputerBotStart(normal);
		botPrefs.hard = new ComputerBotStart(hard);
		botPrefs.nightMare = new ComputerBotStart(nightMare);
		return botPrefs;
	}

	/// <summary>
	/// The resource getters return the stored object itself, so changes made by callers affect
	/// these prefs.
	/// </summary>
	public virtual PlayerResources getEasyResources () {
		return easy.resources;
	}

	public virtual PlayerResources getNormalResources () {
		return normal.resources;
	}

	public virtual PlayerResources getHardResources () {
		return hard.resources;
	}

	public virtual PlayerResources getNightMareResources () {
		return nightMare.resources;
	}
}
