/*
 * Describes the four playable characters and keeps a static record of which of them are currently
 * waiting. GetNewCharacter picks a random character that is not already waiting, records a copy of
 * it and returns the original. UpdateWaitingCharacter and RemoveWaitingCharacter keep the record
 * in step with later changes. The record stores clones and GetWaitingCharacters returns clones, so
 * changes a caller makes to its own instance reach the record only through UpdateWaitingCharacter.
 * The per-character factory methods hold each character's fixed data: animation label names,
 * sounds, scale, drop-zone offset, weight and blood pressure.
 */
using System.Drawing;
using System.Collections.Generic;

using TK421;
using Millipede.Core;

namespace App4.Core
{
	public class Character
	{
		/// <summary>
		/// Keyed by name, so each character has at most one entry. The dictionary is created lazily
		/// by GetNewCharacter and stays null until that first call.
		/// </summary>
		static Dictionary<CharacterName, Character> WaitingCharacters;
		
		/// <summary>
		/// Returns an empty list before any character has been handed out.
		/// </summary>
		public static List<Character> GetWaitingCharacters()
		{
			var result = new List<Character>();
			if (WaitingCharacters != null) {
				foreach (var character in WaitingCharacters.Values) {
					result.Add(character.Clone());
				}
			}
			return result;
		}

		public static Character GetNewCharacter()
		{
			var allCharacters = new List<CharacterName>() {
				CharacterName.Loopy,
				CharacterName.Boffo,
				CharacterName.Dumbbell,
				CharacterName.Madcap
			};
			if (WaitingCharacters == null) {
				WaitingCharacters = new Dictionary<CharacterName, Character>();
			}
			foreach (var waitingCharacter in WaitingCharacters.Values) {
				// Takes every waiting name out of the candidates, so a character cannot be issued
				// twice while it waits.
				allCharacters.Remove(waitingCharacter.Name);
			}
			// All four characters are waiting, so the caller gets null.
			if (allCharacters.Count == 0) {
				return null;
			}
			// SpliceAny picks the name from the remaining candidates.
			var name = allCharacters.SpliceAny();
			var character = GetCharacter(name);
			if (character != null) {
				// The name was filtered out of the candidates above, so Add cannot meet a
				// duplicate key here.
				WaitingCharacters.Add(character.Name, character.Clone());
			}
			return character;
		}
		
		public static void UpdateWaitingCharacter(Character character)
		{
			// Only characters already recorded are affected; an unknown character is ignored.
			if (WaitingCharacters != null && WaitingCharacters.ContainsKey(character.Name)) {
				// A character that is leaving drops out of the record and becomes available to
				// GetNewCharacter again.
				if (character.State == CharacterState.Leaving) {
					WaitingCharacters.Remove(character.Name);
				} else {
					WaitingCharacters[character.Name] = character.Clone();
				}
			}
		}
		
		public static void RemoveWaitingCharacter(Character character)
		{
			if (WaitingCharacters != null && WaitingCharacters.ContainsKey(character.Name)) {
				WaitingCharacters.Remove(character.Name);
			}
		}

		static Character GetCharacter(CharacterName name)
		{
			switch (name) {
				case CharacterName.Loopy : return GetLoopy();
				case CharacterName.Boffo : return GetBoffo();
				case CharacterName.Dumbbell : return GetDumbbell();
				case CharacterName.Madcap : return GetMadcap();
			}
			// Reached only for a name outside the four cases, and GetNewCharacter then records
			// nothing.
			return null;
		}

		static Character GetLoopy()
		{
			var character = new Character();
			character.Name = CharacterName.Loopy;
			character.TemplateName = "char_loopy.Loopy";
			character.BandaidsTemplateName = "char_loopy.LoopyBandaids";
			character.AnimationNames = new CharacterAnimationNames() {
				Still = "loopyStill",
				Idle = "loopyIdle",
				AlternateIdles = new string[]{"loopyIdleGlasses", "loopyIdleWatch"},
				TapReactions = new string[]{"loopyTapA", "loopyTapB", "loopyTapC"},
				WalkLeft = "loopyWalkLeft",
				WalkRight = "loopyWalkRight",
				WalkUp = "loopyWalkUp",
				WalkDown = "loopyWalkDown",
				Wave = "loopyWave",
				WobbleStart = "loopyWobbleStart",
				WobbleLoop = "loopyWobbleLoop",
				WobbleEnd = "loopyWobbleEnd",
				ChairStart = "loopyChairStart",
				ChairLoop = "loopyChairIdle",
				StretchStart = "loopyStretchStart",
				StretchLoop = "loopyStretchIdle",
				StretchEnd = "loopyStretchEnd",
				AhhStart = "loopyAhhStart",
				AhhLoop = "loopyAhhIdle",
				AhhEnd = "loopyAhhEnd",
				Thermometer = "loopyThermometer",
				BloodPressureStart = "loopyBloodPressureStart",
				BloodPressureLoop = "loopyBloodPressureLoop",
				BloodPressureEnd = "loopyBloodPressureEnd",
				Skeleton = "loopySkeletonIdle",
				Happy = "loopyHappy",
				Poke = "loopyPoke",
				MexicanWave = "loopyMexicanWave"
			};
			character.HeartbeatSound = "checkup.heartbeat.loopy";
			character.ThermometerSound = "checkup.thermometer.loopy";
			character.WaitingRoomScale = 0.36f;
			// Offsets: x runs from -66 to 66, symmetric about zero, and y runs from -153 to 19
			// (that is, -153 + 172).
			character.WaitingRoomDropZoneOffset = new RectangleF(-66, -153, 132, 172);
			character.Weight = 0.45f;
			character.BloodPressure = 0.51f;
			return character;
		}

		static Character GetBoffo()
		{
			var character = new Character();
			character.Name = CharacterName.Boffo;
			character.TemplateName = "char_boffo.Boffo";
			character.BandaidsTemplateName = "char_boffo.BoffoBandaids";
			character.AnimationNames = new CharacterAnimationNames() {
				Still = "boffoIdle",
				Idle = "boffoIdle",
				AlternateIdles = new string[]{},
				TapReactions = new string[]{"boffoTapA", "boffoTapB"},
				WalkLeft = "boffoWalkLeft",
				WalkRight = "boffoWalkRight",
				WalkUp = "boffoWalkUp",
				WalkDown = "boffoWalkDown",
				Wave = "",
				WobbleStart = "boffoWobbleStart",
				WobbleLoop = "boffoWobbleLoop",
				WobbleEnd = "boffoWobbleEnd",
				ChairStart = "boffoChairStart",
				ChairLoop = "boffoChairIdle",
				StretchStart = "boffoStretchStart",
				StretchLoop = "boffoStretchIdle",
				StretchEnd = "boffoStretchEnd",
				AhhStart = "boffoAhhStart",
				AhhLoop = "boffoAhhIdle",
				AhhEnd = "boffoAhhEnd",
				Thermometer = "boffoThermometer",
				BloodPressureStart = "boffoBloodPressureStart",
				BloodPressureLoop = "boffoBloodPressureLoop",
				BloodPressureEnd = "boffoBloodPressureEnd",
				Skeleton = "boffoSkeletonIdle",
				Happy = "boffoHappy",
				Poke = "boffoPoke",
				MexicanWave = "boffoMexicanWave"
			};
			character.HeartbeatSound = "checkup.heartbeat.boffo";
			character.ThermometerSound = "checkup.thermometer.boffo";
			character.WaitingRoomScale = 0.32f;
			character.WaitingRoomDropZoneOffset = new RectangleF(-76, -178, 152, 197);
			character.Weight = 0.55f;
			character.BloodPressure = 1f;
			return character;
		}
		
		static Character GetDumbbell()
		{
			var character = new Character();
			character.Name = CharacterName.Dumbbell;
			character.TemplateName = "char_dumbbell.Dumbbell";
			character.BandaidsTemplateName = "char_dumbbell.DumbbellBandaids";
			character.AnimationNames = new CharacterAnimationNames() {
				Still = "dumbbellStill",
				Idle = "dumbbellIdle",
				AlternateIdles = new string[]{},
				TapReactions = new string[]{"dumbbellTapA", "dumbbellTapB", "dumbbellTapC"},
				WalkLeft = "dumbbellWalkLeft",
				WalkRight = "dumbbellWalkRight",
				WalkUp = "dumbbellWalkUp",
				WalkDown = "dumbbellWalkDown",
				Wave = "dumbbellWave",
				WobbleStart = "dumbbellWobbleStart",
				WobbleLoop = "dumbbellWobbleLoop",
				WobbleEnd = "dumbbellWobbleLand",
				ChairStart = "dumbbellChairStart",
				ChairLoop = "dumbbellChairIdle",
				StretchStart = "dumbbellStretchStart",
				StretchLoop = "dumbbellStretchIdle",
				StretchEnd = "dumbbellStretchEnd",
				AhhStart = "dumbbellAhhStart",
				AhhLoop = "dumbbellAhhIdle",
				AhhEnd = "dumbbellAhhEnd",
				Thermometer = "dumbbellThermometer",
				BloodPressureStart = "dumbbellBloodPressureStart",
				BloodPressureLoop = "dumbbellBloodPressureLoop",
				BloodPressureEnd = "dumbbellBloodPressureEnd",
				Skeleton = "dumbbellSkeletonIdle",
				Happy = "dumbbellHappy",
				Poke = "dumbbellPoke",
				MexicanWave = "dumbbellMexicanWave"
			};
			character.HeartbeatSound = "checkup.heartbeat.dumbbell";
			character.ThermometerSound = "checkup.thermometer.dumbbell";
			character.WaitingRoomScale = 0.30f;
			character.WaitingRoomDropZoneOffset = new RectangleF(-84, -164, 168, 183);
			character.Weight = 0.75f;
			character.BloodPressure = 0.8f;
			return character;
		}
		
		static Character GetMadcap()
		{
			var character = new Character();
			character.Name = CharacterName.Madcap;
			character.TemplateName = "char_madcap.Madcap";
			character.BandaidsTemplateName = "char_madcap.MadcapBandaids";
			character.AnimationNames = new CharacterAnimationNames() {
				Still = "madcapStill",
				Idle = "madcapIdle",
				AlternateIdles = new string[]{},
				TapReactions = new string[]{"madcapTapA", "madcapTapB"},
				WalkLeft = "madcap_WalkLeft",
				WalkRight = "madcap_WalkRight",
				WalkUp = "madcap_WalkUp",
				WalkDown = "madcap_WalkDown",
				Wave = "madcapWave",
				WobbleStart = "madcapWobbleStart",
				WobbleLoop = "madcapWobbleLoop",
				WobbleEnd = "madcapWobbleEnd",
				ChairStart = "madcapChairStart",
				ChairLoop = "madcapChairIdle",
				StretchStart = "madcapStretchStart",
				StretchLoop = "madcapStretchIdle",
				StretchEnd = "madcapStretchEnd",
				AhhStart = "madcapAhhStart",
				AhhLoop = "madcapAhhIdle",
				AhhEnd = "madcapAhhEnd",
				Thermometer = "madcapThermometer",
				BloodPressureStart = "madcapBloodPressureStart",
				BloodPressureLoop = "madcapBloodPressureLoop",
				BloodPressureEnd = "madcapBloodPressureEnd",
				Skeleton = "madcapSkeletonIdle",
				Happy = "madcapHappy",
				Poke = "madcapPoke",
				MexicanWave = "madcapMexicanWave"
			};
			character.HeartbeatSound = "checkup.heartbeat.madcap";
			character.ThermometerSound = "checkup.thermometer.madcap";
			character.WaitingRoomScale = 0.36f;
			character.WaitingRoomDropZoneOffset = new RectangleF(-74, -140, 148, 160);
			character.Weight = 0.3f;
			character.BloodPressure = 0.34f;
			return character;
		}
		

		public CharacterName Name { get; private set; }
		public string TemplateName { get; private set; }
		public string BandaidsTemplateName { get; private set; }
		public CharacterAnimationNames AnimationNames { get; private set; }
		public string HeartbeatSound { get; private set; }
		public string ThermometerSound { get; private set; }
		public float WaitingRoomScale { get; private set; }
		public RectangleF WaitingRoomDropZoneOffset { get; private set; }
		public float Weight { get; private set; }
		public float BloodPressure { get; private set; }
		
		public PointF Position { get; set; }
		public CharacterState State { get; set; }
		
		/// <summary>
		/// Private, so instances come only from the factory methods and Clone. Those set the
		/// read-only data through the private setters.
		/// </summary>
		Character()
		{
			Position = new PointF(0, 0);
			State = CharacterState.None;
		}
		
		/// <summary>
		/// Copies every property into a new instance. PointF and RectangleF are structs and are
		/// copied by value, while AnimationNames is assigned as the same value the source holds.
		/// </summary>
		public Character Clone()
		{
			return new Character() {
				Name = this.Name,
				TemplateName = this.TemplateName,
				BandaidsTemplateName = this.BandaidsTemplateName,
				AnimationNames = this.AnimationNames,
				HeartbeatSound = this.HeartbeatSound,
				ThermometerSound = this.ThermometerSound,
				WaitingRoomScale = this.WaitingRoomScale,
				WaitingRoomDropZoneOffset = this.WaitingRoomDropZoneOffset,
				Weight = this.Weight,
				BloodPressure = this.BloodPressure,
				Position = this.Position,
				State = this.State
			};
		}
	}
}
