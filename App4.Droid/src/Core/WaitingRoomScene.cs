/*
 * Runs the waiting-room scene. It loads art and sounds, builds layered display objects, and then
 * on each Update spawns characters up to a cap, cycles an ambulance at the door, moves idle
 * characters between waiting points and re-sorts touch and draw order by Y. A touch goes to the
 * first Items entry that hits it, and a dragged character is released onto the first drop zone
 * under it, whose handler seats, weighs, measures, ejects, lets out or admits it. Door use is
 * reference-counted, so arrivals, departures and ambulance visits do not close the door on each
 * other. The constructor must pick the next minigame before Prepare loads that minigame's
 * character library and Begin builds the scene.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using Millipede.Core;
using TK421;

namespace App4.Core
{
	public class WaitingRoomScene : App4Node
	{
		/// <summary>
		/// Timing constants are counted in Update calls, since each delay field is decremented once
		/// per Update. FirstCharacterDelay is used when Begin finds no saved characters, and
		/// NextCharacterInterval sets the gap between arrivals. MoveCharacterInterval is how long
		/// things must stay still before an idle character moves. MinEntranceInterval is the
		/// minimum gap kept between a character arrival and an ambulance change.
		/// </summary>
		const int FirstCharacterDelay = 90;
		const int NextCharacterInterval = 600;
		const int MoveCharacterInterval = 300;
		/// <summary>
		/// AmbulanceInterval is the countdown before the ambulance arrives; AmbulanceDuration is
		/// how long it stays before departing.
		/// </summary>
		const int AmbulanceInterval = 1800;
		const int AmbulanceDuration = 1200;
		const int MinEntranceInterval = 180;

		/// <summary>
		/// Caps Characters only; characters walking out have moved to LeavingCharacters and no
		/// longer count.
		/// </summary>
		const int MaxCharacters = 3;

		/// <summary>
		/// Items is the touch list, re-sorted front-first every Update; it holds the fixed props
		/// and every current character. ExitCharacter moves a character from Characters to
		/// LeavingCharacters, so the two lists do not share members.
		/// </summary>
		List<WaitingRoomItem> Items;
		List<WaitingRoomCharacter> Characters;
		List<WaitingRoomCharacter> LeavingCharacters;
		/// <summary>
		/// Tested in insertion order and the first hit wins, so fixed zones added in Begin take
		/// precedence over the per-character zones that DropCharacter appends later.
		/// </summary>
		List<WaitingRoomDropZone> DropZones;

		/// <summary>
		/// OnTouchDown sets ActiveItem and OnTouchUp clears it; while it is set, further touch
		/// downs are ignored. ActiveDropZone is the zone under a dragged character and is
		/// recomputed on every drag move.
		/// </summary>
		WaitingRoomItem ActiveItem;
		WaitingRoomCharacter ActiveCharacter;
		WaitingRoomDropZone ActiveDropZone;

		PASystem PASystem;
		Ambulance Ambulance;
		MinigameEndSequence MinigameEndSequence;
		/// <summary>
		/// Chosen in the constructor so Prepare can load its character library; the template and
		/// scale below stay null and 0 for ids that RequireMinigameCharacterLibrary does not
		/// handle.
		/// </summary>
		MinigameId NextMinigameId;
		string NextMinigameCharacterTemplate;
		float NextMinigameCharacterScale;

		/// <summary>
		/// Created in this order as children of View: background, outside, Y-sorted and foreground.
		/// </summary>
		DisplayObject BackgroundLayer;
		DisplayObject OutsideLayer;
		DisplayObject ZSortLayer;
		DisplayObject ForegroundLayer;

		DisplayObject WaitingRoomDoorMask;
		DisplayObject CheckUpRoomDoorMask;

		AnimatedDisplayObject WaitingRoomDoorAnimation;
		AnimatedDisplayObject CheckUpRoomDoorAnimation;
		DisplayObject ScalesArrowDisplayObject;
		AnimatedDisplayObject ZanyAnimation;

		/// <summary>
		/// Scales arrow range: the origin is the art's own rotation and the maximum is half a turn
		/// (π) beyond it.
		/// </summary>
		float ScalesArrowOriginRotation;
		float ScalesArrowMaximumRotation;

		/// <summary>
		/// Countdowns in Update calls. VoiceRecordingFrames is -1 when no voice is being timed.
		/// CharactersUsingDoor counts characters that opened the waiting-room door and have not yet
		/// released it.
		/// </summary>
		int AddCharacterDelay;
		int AmbulanceDelay;
		int MoveCharacterDelay;
		int VoiceRecordingFrames;
		int CharactersUsingDoor;
		/// <summary>
		/// Set once a character is admitted to the check-up room; later drops there are ejected.
		/// </summary>
		bool CharacterEnteringCheckUpRoom;

		/// <summary>
		/// New characters start at ExitPosition and leaving ones walk back to it. Arrivals walk to
		/// EntrancePosition before the door opens, and leavers pass it on the way out.
		/// LandingPosition is the target of WalkCharacterToDoor. MinigameCharacterArea spans x -198
		/// to -44 and y -14 to 22.
		/// </summary>
		PointF ExitPosition;
		PointF EntrancePosition;
		PointF LandingPosition;
		RectangleF MinigameCharacterArea;

		List<WaitingPoint> WaitingPoints;

		Pathfinding pathfinding;

		TouchArea TouchArea;

		IMicrophone Microphone;

		/// <summary>
		/// Only a finished minigame creates an end sequence, and that sequence holds back spawning
		/// and the ambulance until its End callback runs. View is centred on the screen, so every
		/// position and rectangle in this class is relative to the screen centre.
		/// </summary>
		public WaitingRoomScene(MinigameId completedMinigameId = MinigameId.None)
		{
			if(completedMinigameId != MinigameId.None)
			{
				MinigameEndSequence = new MinigameEndSequence(completedMinigameId);
			}

			NextMinigameId = MinigameScene.RandomMinigameId();

			View.X = ScreenFit.Width  * 0.5f;
			View.Y = ScreenFit.Height * 0.5f;

			CreateLayer(ref BackgroundLayer);
			CreateLayer(ref OutsideLayer);
			CreateLayer(ref ZSortLayer);
			CreateLayer(ref ForegroundLayer);

			Items = new List<WaitingRoomItem>();
			Characters = new List<WaitingRoomCharacter>();
			LeavingCharacters = new List<WaitingRoomCharacter>();
			DropZones = new List<WaitingRoomDropZone>();
		}

		/// <summary>
		/// Assigns through ref, so the field is created and parented under View in one call.
		/// </summary>
		DisplayObject CreateLayer(ref DisplayObject layer)
		{
			layer = new DisplayObject();
			View.AddChild(layer);
			return layer;
		}

		/// <summary>
		/// Runs before Begin. It loads the four fixed libraries, the next minigame's character
		/// library, the one-shot sounds and the two looping tracks, plus the end sequence's own
		/// assets when there is one.
		/// </summary>
		public override void Prepare()
		{
			RequireLibrary("waiting_room",   "waiting_room.",   true, true);
			RequireLibrary("ambulance_anim", "ambulance_anim.", true, true);
			RequireLibrary("char_zany",      "char_zany.",      true, true);
			RequireLibrary("ui",             "ui.",             true, true);

			RequireMinigameCharacterLibrary();

			RequireSFX
			(
				new string[]
				{
					"waitingroom.ambulance.horn",
					"waitingroom.character.drop",
					"waitingroom.character.stretch",
					"waitingroom.door.close",
					"waitingroom.door.open",
					"waitingroom.plant",

					"shared.ding",
					"global.sfx.button_click"
				},
				1
			);

			RequireAudio("waitingroom.ambulance.siren", null, AudioPlayMode.Loop, 1);
			RequireAudio("waitingroom.atmosphere", null, AudioPlayMode.Loop, 1);

			if(MinigameEndSequence != null)
			{
				MinigameEndSequence.Prepare();
			}
		}

		/// <summary>
		/// Loads the library for NextMinigameId and records the template and scale that Begin uses
		/// for the figure shown in the ambulance. Any other id loads nothing and leaves both fields
		/// at their defaults.
		/// </summary>
		void RequireMinigameCharacterLibrary()
		{
			switch(NextMinigameId)
			{
				case MinigameId.BeeStings:
				{
					RequireLibrary("char_doofus", "char_doofus.", true, true);
					NextMinigameCharacterTemplate = "char_doofus.Doofus";
					NextMinigameCharacterScale = 0.36f;
					break;
				}

				case MinigameId.SnakeTangle:
				{
					RequireLibrary("char_mishap", "char_mishap.", true, true);
					NextMinigameCharacterTemplate = "char_mishap.Mishap";
					NextMinigameCharacterScale = 0.19f;
					break;
				}

				case MinigameId.StomachAche:
				{
					RequireLibrary("char_lax", "char_lax.", true, true);
					NextMinigameCharacterTemplate = "char_lax.Lax";
					NextMinigameCharacterScale = 0.38f;
					break;
				}

				default: break;
			}
		}

		public override void Begin()
		{
			// Clears any earlier audio before the looping atmosphere starts.
			audioEngine.Clear();

			PlaySFX("waitingroom.atmosphere");

			// Create waiting room.

			var waitingRoom = graphicsEngine.LoadFromTemplate("waiting_room.WaitingRoom") as AnimatedDisplayObject;

			// The whole room goes into the background layer. Chairs and plants move to ZSortLayer
			// so they interleave by Y with characters, and the desk and PA move to the foreground
			// layer.
			BackgroundLayer.AddChild(waitingRoom);
			ZSortLayer.AddChild(waitingRoom["back_chair_1"]);
			ZSortLayer.AddChild(waitingRoom["back_chair_2"]);
			ZSortLayer.AddChild(waitingRoom["back_chair_3"]);
			ZSortLayer.AddChild(waitingRoom["forward_chair_1"]);
			ZSortLayer.AddChild(waitingRoom["forward_chair_2"]);
			ZSortLayer.AddChild(waitingRoom["forward_chair_3"]);
			ZSortLayer.AddChild(waitingRoom["large_plant"]);
			ZSortLayer.AddChild(waitingRoom["small_plant"]);
			ForegroundLayer.AddChild(waitingRoom["desk"]);
			ForegroundLayer.AddChild(waitingRoom["pa_system"]);

			// Both masks are hidden and given the discard effect; they are used only as MaskObject
			// shapes for the two doorways.
			WaitingRoomDoorMask = waitingRoom["door_mask"];
			WaitingRoomDoorMask.Visible = false;
			WaitingRoomDoorMask.Shader = graphicsEngine.EffectManager.LoadEffect("Shader.vsh", "DiscardShader.fsh", true);

			CheckUpRoomDoorMask = waitingRoom["surgery_doors_mask"];
			CheckUpRoomDoorMask.Visible = false;
			CheckUpRoomDoorMask.Shader = graphicsEngine.EffectManager.LoadEffect("Shader.vsh", "DiscardShader.fsh", true);

			WaitingRoomDoorAnimation = waitingRoom["door"] as AnimatedDisplayObject;
			WaitingRoomDoorAnimation.MaskObject = WaitingRoomDoorMask;
			// OutsideLayer goes directly below the door in the door's parent. The outdoors, the
			// ambulance and outside characters therefore sit behind the door and are cut to the
			// doorway by WaitingRoomDoorMask.
			WaitingRoomDoorAnimation.Parent.InsertBelow(OutsideLayer, WaitingRoomDoorAnimation);

			CheckUpRoomDoorAnimation = waitingRoom["surgery_doors"] as AnimatedDisplayObject;
			CheckUpRoomDoorAnimation.MaskObject = CheckUpRoomDoorMask;

			OutsideLayer.AddChild(waitingRoom["outdoors"]);
			OutsideLayer.MaskObject = WaitingRoomDoorMask;

			ScalesArrowDisplayObject = waitingRoom["scales"]["arrow"];

			ZanyAnimation = graphicsEngine.LibraryManager.LoadFromTemplate("char_zany.Zany") as AnimatedDisplayObject;
			// Zany is offset (4, -25) from the check-up door and hidden until the door opens. It
			// is masked to that doorway and inserted below the door.
			ZanyAnimation.Position = MilliMath.Add(CheckUpRoomDoorAnimation.Position, new PointF(4, -25));
			ZanyAnimation.Scale = 0.34f;
			ZanyAnimation.Visible = false;
			ZanyAnimation.MaskObject = CheckUpRoomDoorMask;

			CheckUpRoomDoorAnimation.Parent.InsertBelow(ZanyAnimation, CheckUpRoomDoorAnimation);

			// create ambulance.

			var ambulanceAnimation = graphicsEngine.LoadFromTemplate("ambulance_anim.Ambulance");
			// The ambulance sits at the doorway inside OutsideLayer, masked so it shows only
			// through the door.
			ambulanceAnimation.Position = WaitingRoomDoorMask.Position;
			ambulanceAnimation.Scale = 0.75f;
			ambulanceAnimation.MaskObject = WaitingRoomDoorMask;

			OutsideLayer.AddChild(ambulanceAnimation);
			
			// The ambulance's guide slot is emptied and filled with the next minigame's character,
			// which is why the minigame is chosen before Prepare.
			var characterGuide = graphicsEngine.LoadFromTemplate(NextMinigameCharacterTemplate);
			characterGuide.Scale = NextMinigameCharacterScale;
			ambulanceAnimation["character_guide"].RemoveAllChildren();
			ambulanceAnimation["character_guide"].AddChild(characterGuide);

			// Create pathfinding.

			DisplayObject pathfinding = waitingRoom["pathfinding_layout"];
			// The layout's children serve only as markers: their positions feed the named points
			// below and the Pathfinding built later from the same children.
			pathfinding.Visible = false;

			// Initialise position and rotation values.

			ScalesArrowOriginRotation = ScalesArrowDisplayObject.Rotation;
			ScalesArrowMaximumRotation = ScalesArrowOriginRotation + (float)Math.PI;

			ExitPosition = pathfinding["exit_point"].Position;
			EntrancePosition = pathfinding["entrance_point"].Position;
			LandingPosition = pathfinding["landing_point"].Position;
			MinigameCharacterArea = new RectangleF(-198, -14, 154, 36);

			// Create chair waiting points.

			WaitingPoints = new List<WaitingPoint>
			{
				new WaitingPoint("waiting_point_01", pathfinding["waiting_point_01"].Position, false),
				new WaitingPoint("waiting_point_02", pathfinding["waiting_point_02"].Position, false),
				new WaitingPoint("waiting_point_03", pathfinding["waiting_point_03"].Position, false),
				new WaitingPoint("waiting_point_04", pathfinding["waiting_point_04"].Position, false),
				new WaitingPoint("waiting_point_05", pathfinding["waiting_point_05"].Position, false),
				new WaitingPoint("waiting_point_06", pathfinding["waiting_point_06"].Position, false),
				new WaitingPoint("waiting_point_07", pathfinding["waiting_point_07"].Position, false)
			};

			// Create ambulance.

			Ambulance = new Ambulance(ambulanceAnimation, audioEngine.Play("waitingroom.ambulance.siren", 0f, 0f, false), WaitingRoomDoorMask.GetBounds(View));
			// Tapping the ambulance is the only route in this class to LaunchMinigame.
			Ambulance.OnTouchDown = OnAmbulanceTouchDown;
			
			// Open waiting room door if ending minigame.

			if(MinigameEndSequence != null)
			{
				// OpenDoor and GoOutside both pass forCharacter true, so the door count rises and
				// falls once for the sequence, and neither call plays a door sound.
				MinigameEndSequence.OpenDoor = () =>
				{
					OpenWaitingRoomDoor(true, false);
				};

				MinigameEndSequence.GoOutside = () =>
				{
					// The sequence's view is moved just above OutsideLayer and masked to the
					// doorway, so it shows outdoors.
					OutsideLayer.Parent.InsertAbove(MinigameEndSequence.View, OutsideLayer);
					MinigameEndSequence.View.MaskObject = WaitingRoomDoorMask;

					CloseWaitingRoomDoor(true, false);
				};

				MinigameEndSequence.End = () =>
				{
					// Removal is dispatched one frame later rather than done inside the callback.
					// Clearing the field reopens Update's spawn and ambulance block, and the next
					// arrival then waits 180 updates.
					Dispatch.InFrames(1, () =>
					{
						Remove(MinigameEndSequence, true);
						MinigameEndSequence = null;
						AddCharacterDelay = MinEntranceInterval;
					});
				};

				// Starts at the doorway in the background layer until GoOutside moves it.
				MinigameEndSequence.View.Position = WaitingRoomDoorMask.Position;
				BackgroundLayer.AddChild(MinigameEndSequence.View);

				Add(MinigameEndSequence);
				MinigameEndSequence.Begin();
			}

			// Create waiting room items.

			PASystem = new PASystem(ForegroundLayer["pa_system"], waitingRoom["speaker"]);
			// Activating the PA opens the microphone and deactivating it releases it; recorded
			// samples come back through OnPASamplesReady for playback.
			PASystem.OnTouchDown = OnTouchDeviceButton;
			PASystem.OnActivated = OnPAActivated;
			PASystem.OnDeactivated = OnPADeactivated;
			PASystem.OnSamplesReady = OnPASamplesReady;

			var checkUpRoomEntrance = new CheckUpRoomEntrance(CheckUpRoomDoorMask);
			checkUpRoomEntrance.OnTouchDown = OnTouchCheckUpRoom;

			var television = new Television(waitingRoom["television"]);
			television.OnTouchDown = OnTouchDeviceButton;

			var plant1 = new Plant(ZSortLayer["large_plant"]);
			plant1.OnSoundTriggered = OnPlayItemSound;

			var plant2 = new Plant(ZSortLayer["small_plant"]);
			plant2.OnSoundTriggered = OnPlayItemSound;

			// This is only the starting order, because Update re-sorts Items every frame.
			Items.Add(television);
			Items.Add(plant1);
			Items.Add(plant2);
			Items.Add(checkUpRoomEntrance);
			Items.Add(PASystem);
			Items.Add(Ambulance);

			// Create drop zones.

			DropZones.Add(new WaitingRoomDropZone(
				rect: new RectangleF(-284.5f, -192.0f, 269.0f, 58.5f),
				displayObject: null,
				onDrop: DropCharacterOnExclusionZone
			));

			// Every zone up to the right-hand ones below uses DropCharacterOnExclusionZone, so
			// releasing a character over walls or furniture calls Drop on it. Zones are
			// RectangleF(x, y, width, height); this one spans x -284.5 to -198 and y -133.5 to
			// -41.5.
			DropZones.Add(new WaitingRoomDropZone(
				rect: new RectangleF(-284.5f, -133.5f, 86.5f, 92f),
				displayObject: null,
				onDrop: DropCharacterOnExclusionZone
			));

			DropZones.Add(new WaitingRoomDropZone(
				rect: new RectangleF(-131.0f, -133.5f, 115.5f, 92f),
				displayObject: null,
				onDrop: DropCharacterOnExclusionZone
			));

			DropZones.Add(new WaitingRoomDropZone(
				rect: new RectangleF(-15.5f, -192f, 138, 90),
				displayObject: null,
				onDrop: DropCharacterOnExclusionZone
			));

			DropZones.Add(new WaitingRoomDropZone(
				rect: new RectangleF(-284.5f, -41.5f, 69.5f, 23.5f),
				displayObject: null,
				onDrop: DropCharacterOnExclusionZone
			));

			DropZones.Add(new WaitingRoomDropZone(
				rect: new RectangleF(-114.0f, -41.5f, 98.5f, 23.5f),
				displayObject: null,
				onDrop: DropCharacterOnExclusionZone
			));

			DropZones.Add(new WaitingRoomDropZone(
				rect: new RectangleF(-284.5f, -18.0f, 269.0f, 4f),
				displayObject: null,
				onDrop: DropCharacterOnExclusionZone
			));

			// Right-hand block spanning x 122.5 to 284.5 and y -192 to -14, above the check-up
			// doorway.
			DropZones.Add(new WaitingRoomDropZone(
				rect: new RectangleF(122.5f, -192.0f, 162f, 178),
				displayObject: null,
				onDrop: DropCharacterOnExclusionZone
			));

			// This zone (x 97 to 134) and the next one (x 202 to 284.5) flank the check-up
			// entrance zone, which spans x 134 to 202.
			DropZones.Add(new WaitingRoomDropZone(
				rect: new RectangleF(97, -14, 37, 90),
				displayObject: null,
				onDrop: DropCharacterOnExclusionZone
			));

			DropZones.Add(new WaitingRoomDropZone(
				rect: new RectangleF(202, -14, 82.5f, 90),
				displayObject: null,
				onDrop: DropCharacterOnExclusionZone
			));

			// plant 1
			DropZones.Add(new WaitingRoomDropZone(
				rect: new RectangleF(-171f, 31.5f, 50.0f, 35.0f),
				displayObject: ZSortLayer["large_plant"],
				onDrop: DropCharacterOnExclusionZone
			));

			// plant 2
			// x from 36 to 79, y from 31.5 to 66.5, width = 43, height = 35
			DropZones.Add(new WaitingRoomDropZone(
				rect: new RectangleF(36.0f, 31.5f, 43.0f, 35.0f),
				displayObject: ZSortLayer["small_plant"],
				onDrop: DropCharacterOnExclusionZone
			));

			// main entrance
			DropZones.Add(new WaitingRoomDropZone(
				rect: new RectangleF(-198, -133.5f, 67, 92),
				displayObject: null,
				onDrop: DropCharacterOnMainEntrance
			));

			// exit zone at bottom door mat
			DropZones.Add(new WaitingRoomDropZone(
				rect: new RectangleF(-215, -41.5f, 101, 23.5f),
				displayObject: null,
				onDrop: DropCharacterOnMainEntrance
			));

			// scales
			DropZones.Add(new WaitingRoomDropZone(
				rect: new RectangleF(-15.5f, -102, 70.5f, 88),
				displayObject: waitingRoom["scales"],
				onDrop: DropCharacterOnScales
			));

			// stadiometer
			DropZones.Add(new WaitingRoomDropZone(
				rect: new RectangleF(55, -102f, 67.5f, 88),
				displayObject: waitingRoom["stadiometer"],
				onDrop: DropCharacterOnStadiometer
			));

			// chair forward 1
			DropZones.Add(new WaitingRoomDropZone(
				rect:          new RectangleF(-121, 8.5f, 53, 61f),
				displayObject: ZSortLayer["forward_chair_1"],
				onDrop:        DropCharacterOnSeat
			));

			// chair forward 2
			DropZones.Add(new WaitingRoomDropZone(
				rect: new RectangleF(-68.0f, 8.5f, 51.0f, 61.0f),
				displayObject: ZSortLayer["forward_chair_2"],
				onDrop: DropCharacterOnSeat
			));

			// chair forward 3
			DropZones.Add(new WaitingRoomDropZone(
				rect: new RectangleF(-17.0f, 8.5f, 53, 61f),
				displayObject: ZSortLayer["forward_chair_3"],
				onDrop: DropCharacterOnSeat
			));

			// check-up room
			DropZones.Add(new WaitingRoomDropZone(
				rect: new RectangleF(134, -14, 68, 90),
				displayObject: null,
				onDrop: DropCharacterOnCheckUpRoomEntrance
			));

			// waiting room entrance at bottom door mat (for falling characters)	
			DropZones.Add(new WaitingRoomDropZone(
				rect: new RectangleF(94f, 76, 190.5f, 48.5f),
				displayObject: null,
				onDrop: DropCharacterOnCheckUpRoomEntrance
			));

			// Create Pathfinding.

			float pixelsPerSegment = 90;
			float pixelsPerPath = 30;
			float recursionAccuracy = 1;
			bool usePolynomialSpeedControl = false;

			// Built from every child of the layout. Waiting points are later disabled and enabled
			// in it by position as they are taken and freed.
			this.pathfinding = new Pathfinding(pathfinding.Children, pixelsPerSegment, pixelsPerPath, recursionAccuracy, usePolynomialSpeedControl);

			// Add event listeners.

			TouchArea = AddTouchArea(View, new RectangleF(-ScreenFit.Width * 0.5f, -ScreenFit.Height * 0.5f, ScreenFit.Width, ScreenFit.Height));
			// Full-screen touch area in centred coordinates. Cancel goes to the same handler as
			// touch up, so an interrupted drag still releases ActiveItem.
			TouchArea.OnTouchDown += OnTouchDown;
			TouchArea.OnTouchMove += OnTouchMove;
			TouchArea.OnTouchUp += OnTouchUp;
			TouchArea.OnTouchCancel += OnTouchUp;

			// Add back button.

			DisplayObject buttonHome = graphicsEngine.LoadFromTemplate("ui.ButtonHome");
			// Places the home button 8 right and 7 down from the top-left screen corner.
			buttonHome.X = 8 - ScreenFit.Width * 0.5f;
			buttonHome.Y = 7 - ScreenFit.Height * 0.5f;
			View.AddChild(buttonHome);

			AddButton(buttonHome, BackToTitleScreen);

			// Load existing characters.

			var waitingCharacters = Character.GetWaitingCharacters();
			var characterForCheckUp = new List<Character>();

			// Characters saved as InForCheckUp went to the check-up room, so they are removed from
			// the saved list instead of being shown. The removals run only after this loop has
			// finished enumerating waitingCharacters.
			foreach(var character in waitingCharacters)
			{
				if(character.State == CharacterState.InForCheckUp)
				{
					characterForCheckUp.Add(character);
				}
				else
				{
					AddCharacter(character);
				}
			}

			foreach(var character in characterForCheckUp)
			{
				Character.RemoveWaitingCharacter(character);
			}

			// An empty room gets its first arrival after 90 updates; otherwise the next arrival
			// waits 600. The ambulance first arrives after 1800.
			AddCharacterDelay = Characters.Count == 0 ? FirstCharacterDelay : NextCharacterInterval;
			AmbulanceDelay = AmbulanceInterval;
		}

		/// <summary>
		/// New characters start Entering at ExitPosition, which makes AddCharacter walk them in
		/// through the door. Returns null when GetNewCharacter supplies no character.
		/// </summary>
		WaitingRoomCharacter AddNewCharacter()
		{
			var character = Character.GetNewCharacter();
			character.State = CharacterState.Entering;
			character.Position = ExitPosition;
			return AddCharacter(character);
		}

		/// <summary>
		/// Registers a character for touch, update and sorting. An entering character starts
		/// outside under the door mask, walks to the entrance and then opens the door. 45 frames
		/// later it comes inside and heads for a random free waiting point, and 45 frames after
		/// that it releases its hold on the door. Idle characters are snapped to a nearby waiting
		/// point, and other states get no placement here.
		/// </summary>
		WaitingRoomCharacter AddCharacter(Character character)
		{
			if(character == null) return null;

			var templateName = character.TemplateName;
			var characterAnimation = graphicsEngine.LoadFromTemplate(templateName) as AnimatedDisplayObject;

			ZSortLayer.AddChild(characterAnimation);

			// Set up character.

			var waitingCharacter = new WaitingRoomCharacter(character, characterAnimation);
			waitingCharacter.OnTouchDown = OnCharacterTouchDown;
			waitingCharacter.OnTouchUp = OnCharacterTouchUp;
			waitingCharacter.OnDragBegin = OnCharacterDragBegin;
			waitingCharacter.OnDragMove = OnCharacterDragMove;
			waitingCharacter.OnDragEnd = OnCharacterDragEnd;

			// Add to waiting room.

			Items.Add(waitingCharacter);
			Characters.Add(waitingCharacter);

			if(character.State == CharacterState.Entering)
			{
				MoveCharacterOutside(waitingCharacter);

				waitingCharacter.Enter(ExitPosition, EntrancePosition, delegate(WaitingRoomCharacter obj)
				{
					waitingCharacter.Enter();
					OpenWaitingRoomDoor(true);

					Dispatch.InFrames(45, delegate()
					{
						MoveCharacterInside(waitingCharacter);
						WalkCharacterToRandomWaitingPoint(waitingCharacter);

						Dispatch.InFrames(45, delegate()
						{
							CloseWaitingRoomDoor(true);
						});
					});
				});
			}
			else if(character.State == CharacterState.Idle)
			{
				OccupyFloorspace(waitingCharacter, true);
			}

			return waitingCharacter;
		}

		/// <summary>
		/// Items is sorted front-first by ZSortItems, so the first item hit is the front-most one
		/// in that order. ActiveCharacter stays null when the item hit is not a character.
		/// </summary>
		void OnTouchDown(TouchArea touchArea)
		{
			if(ActiveItem != null) return;

			var touchPoint = touchArea.TouchPosition.Value;

			foreach(var item in Items)
			{
				if(item.HitTest(touchPoint))
				{
					ActiveCharacter = item as WaitingRoomCharacter;
					ActiveItem = item;
					ActiveItem.HandleTouchDown(touchPoint);
					break;
				}
			}
		}

		void OnTouchMove(TouchArea touchArea)
		{
			if(ActiveItem != null)
			{
				ActiveItem.HandleTouchMove(touchArea.TouchPosition.Value);
			}
		}

		/// <summary>
		/// Both active fields are cleared after the item handles the release, so the next touch
		/// down is accepted again.
		/// </summary>
		void OnTouchUp(TouchArea touchArea)
		{
			if(ActiveItem != null)
			{
				ActiveItem.HandleTouchUp(touchArea.TouchPosition.Value);
				ActiveItem = null;
				ActiveCharacter = null;
			}
		}

		/// <summary>
		/// VoiceRecordingFrames restarts at 0 on voice detect, and Update adds one per call while
		/// it is not -1. On complete the count is handed to the PA, and both complete and cancel
		/// reset it to -1.
		/// </summary>
		void OnVoiceDetect(MicrophoneData microphoneData)
		{
			PASystem.HandleVoiceDetect(microphoneData);
			VoiceRecordingFrames = 0;
		}

		void OnVoiceCancel(MicrophoneData microphoneData)
		{
			PASystem.HandleVoiceCancel(microphoneData);
			VoiceRecordingFrames = -1;
		}

		void OnVoiceComplete(MicrophoneData microphoneData)
		{
			PASystem.HandleVoiceComplete(microphoneData, VoiceRecordingFrames);
			VoiceRecordingFrames = -1;
		}

		void OnPlayItemSound(WaitingRoomItem item, string sound)
		{
			PlaySFX(sound);
		}

		void OnTouchDeviceButton(WaitingRoomItem item)
		{
			PlaySFX("global.sfx.button_click");
		}

		/// <summary>
		/// Ignored while the check-up door is animating or open. Otherwise the door opens, Zany
		/// appears and waves 15 frames later, and the door closes 120 frames after that.
		/// </summary>
		void OnTouchCheckUpRoom(WaitingRoomItem item)
		{
			if(CheckUpRoomDoorAnimation.Playing) return;
			if(CheckUpRoomDoorAnimation.CurrentLabel == "open") return;

			CheckUpRoomDoorAnimation.GotoAndPlay("open");
			PlaySFX("waitingroom.door.open");

			Dispatch.InFrames(15, delegate()
			{
				ZanyAnimation.Visible = true;
				ZanyAnimation.GotoAndPlay("zanyWave");

				Dispatch.InFrames(120, delegate()
				{
					CheckUpRoomDoorAnimation.GotoAndPlay("close");
					PlaySFX("waitingroom.door.close");
				});
			});
		}

		void OnCharacterTouchDown(WaitingRoomItem item)
		{
			var character = item as WaitingRoomCharacter;
			character.Touch();
		}

		void OnCharacterTouchUp(WaitingRoomItem item)
		{
			var character = item as WaitingRoomCharacter;
			character.Idle();
		}

		/// <summary>
		/// Frees everything the character holds before it is lifted. In the listed free-standing
		/// states its drop zone is the temporary one from DropCharacter, so it is removed from
		/// DropZones; in other states the zone stays listed and is only marked unoccupied below. A
		/// weighing character also resets the scales arrow. Its waiting point is released in both
		/// the flag and pathfinding. The final OnCharacterDragMove sets ActiveDropZone for the
		/// pick-up position, so a release with no movement still lands correctly.
		/// </summary>
		void OnCharacterDragBegin(WaitingRoomItem item)
		{
			// Remove old drop zone.

			var character = item as WaitingRoomCharacter;

			switch(character.State)
			{
				case WaitingRoomCharacterState.Idle:
				case WaitingRoomCharacterState.Walking:
				case WaitingRoomCharacterState.Falling:
				case WaitingRoomCharacterState.Touched:
				{
					if(character.DropZone != null)
					{
						DropZones.Remove(character.DropZone);
					}

					break;
				}

				case WaitingRoomCharacterState.Weighing:
				{
					Tween(ScalesArrowDisplayObject, new { Rotation = ScalesArrowOriginRotation }, EasingFuncs.BounceEaseOut(30));
					break;
				}
			
				default:
					break;
			}

			if(character.DropZone != null)
			{
				character.DropZone.RemoveDisplayObject(character.DisplayObject);
				character.DropZone.Occupied = false;
				character.DropZone = null;
			}

			if(character.WaitingPoint != null)
			{
				pathfinding.Enable(character.WaitingPoint.Position);
				character.WaitingPoint.Occupied = false;
				character.WaitingPoint = null;
			}

			character.PickUp();

			OnCharacterDragMove(item);
		}

		/// <summary>
		/// Tests the character's position point, not its bounds. The first zone in DropZones order
		/// containing that point wins, or the result is null when no zone does.
		/// </summary>
		void OnCharacterDragMove(WaitingRoomItem item)
		{
			ActiveDropZone = null;

			foreach(var dropZone in DropZones)
			{
				if(dropZone.HitTest(item.DisplayObject.Position))
				{
					ActiveDropZone = dropZone;
					break;
				}
			}
		}

		/// <summary>
		/// Released over a zone, that zone's handler decides what happens; otherwise the character
		/// settles where it is through DropCharacter.
		/// </summary>
		void OnCharacterDragEnd(WaitingRoomItem item)
		{
			var character = item as WaitingRoomCharacter;
			var dropZone = ActiveDropZone;
			ActiveDropZone = null;

			if(dropZone != null)
			{
				dropZone.OnDrop(dropZone, character);
			}
			else
			{
				DropCharacter(character);
			}
		}

		void OnPAActivated(WaitingRoomItem item)
		{
			AddMicrophone();
		}

		void OnPADeactivated(WaitingRoomItem item)
		{
			RemoveMicrophone();
		}

		void OnPASamplesReady(WaitingRoomItem item, float[] samples)
		{
			Microphone.Playback(samples, 2.0f);
		}

		/// <summary>
		/// Setting AmbulanceDelay to 0 stops Update's ambulance countdown, so the ambulance neither
		/// departs nor returns during the 120 frames before LaunchMinigame changes the scene.
		/// </summary>
		void OnAmbulanceTouchDown(WaitingRoomItem item)
		{
			PlaySFX("waitingroom.ambulance.horn");
			Ambulance.Tap();
			AmbulanceDelay = 0;

			Dispatch.InFrames(120, LaunchMinigame);
		}

		/// <summary>
		/// Also reached with a null zone from WalkCharacterToDoor, which is fine because the zone
		/// is not used. For the clamp, a character released at Y -60 moves to -33, while one at -20
		/// keeps its Y. The character then leaves for good through ExitCharacter.
		/// </summary>
		void DropCharacterOnMainEntrance(WaitingRoomDropZone dropZone, WaitingRoomCharacter character)
		{
			// move character down so that it's never above the top of the door mat.

			character.DisplayObject.Y = Math.Max(character.DisplayObject.Y, -33.0f);
			character.Idle();
			ExitCharacter(character);
		}

		/// <summary>
		/// Occupied scales eject the newcomer. Otherwise the character is attached and placed 16
		/// above the scales' origin, and the arrow is interpolated by weight. Since the maximum is
		/// origin + π, the result is origin + π × weight, so a weight of 0.5 turns the arrow a
		/// quarter turn (π/2).
		/// </summary>
		void DropCharacterOnScales(WaitingRoomDropZone dropZone, WaitingRoomCharacter character)
		{
			if(dropZone.Occupied)
			{
				DropCharacterOnExclusionZone(dropZone, character);
				return;
			}

			dropZone.Occupied = true;
			dropZone.AttachDisplayObject(character.DisplayObject);
			character.DropZone = dropZone;
			character.DisplayObject.X = dropZone.DisplayObject.X;
			character.DisplayObject.Y = dropZone.DisplayObject.Y - 16;
			character.Weigh();

			float characterWeight = character.Character.Weight;
			float reverseWeight = (1.0f - characterWeight);
			float toRotation = ScalesArrowOriginRotation * reverseWeight + ScalesArrowMaximumRotation * characterWeight;
			Tween(ScalesArrowDisplayObject, new { Rotation = toRotation }, EasingFuncs.ElasticEaseOut(40));
			
			PlaySFX("waitingroom.character.drop");

			Dispatch.InFrames(10, delegate() {
				PlaySFX("shared.ding");
			});
		}

		/// <summary>
		/// Same occupancy rule and 16-up placement as the scales, but it calls Measure and moves no
		/// arrow.
		/// </summary>
		void DropCharacterOnStadiometer(WaitingRoomDropZone dropZone, WaitingRoomCharacter character)
		{
			if(dropZone.Occupied)
			{
				DropCharacterOnExclusionZone(dropZone, character);
				return;
			}

			dropZone.Occupied = true;
			dropZone.AttachDisplayObject(character.DisplayObject);
			character.DropZone = dropZone;
			character.DisplayObject.X = dropZone.DisplayObject.X;
			character.DisplayObject.Y = dropZone.DisplayObject.Y - 16;
			character.Measure();

			PlaySFX("waitingroom.character.drop");
			PlaySFX("waitingroom.character.stretch");
		}

		/// <summary>
		/// Seats place the character 1 below the chair's origin, unlike the 16 up used on the
		/// scales and stadiometer.
		/// </summary>
		void DropCharacterOnSeat(WaitingRoomDropZone dropZone, WaitingRoomCharacter character)
		{
			if(dropZone.Occupied)
			{
				DropCharacterOnExclusionZone(dropZone, character);
				return;
			}

			dropZone.Occupied = true;
			dropZone.AttachDisplayObject(character.DisplayObject);
			character.DropZone = dropZone;
			character.DisplayObject.X = dropZone.DisplayObject.X;
			character.DisplayObject.Y = dropZone.DisplayObject.Y + 1;
			character.Sit();

			PlaySFX("waitingroom.character.drop");
		}

		/// <summary>
		/// Admits one character; the flag makes every later drop here eject. The character is
		/// disabled, its DropZone set and its Y clamped to at least 84, so one dropped at Y 20
		/// moves down to 84. If the door is already open or moving, the scene changes after 180
		/// frames. Otherwise the door opens after 30 frames, Zany waves 15 frames later, and the
		/// scene changes 120 frames after that (165 in all). Setting InForCheckUp first lets
		/// LeaveWaitingRoom save that state and a later Begin drop it.
		/// </summary>
		void DropCharacterOnCheckUpRoomEntrance(WaitingRoomDropZone dropZone, WaitingRoomCharacter character)
		{
			if(CharacterEnteringCheckUpRoom)
			{
				DropCharacterOnExclusionZone(dropZone, character);
				return;
			}

			CharacterEnteringCheckUpRoom = true;
			character.Enabled = false;
			character.DropZone = dropZone;
			character.DisplayObject.Y = Math.Max(character.DisplayObject.Y, 84);
			character.Idle();

			if(CheckUpRoomDoorAnimation.Playing || CheckUpRoomDoorAnimation.CurrentLabel == "open")
			{
				Dispatch.InFrames(MinEntranceInterval, delegate()
				{
					character.Character.State = CharacterState.InForCheckUp;
					LeaveWaitingRoom(new CheckUpRoomScene(character.Character));
				});

				return;
			}

			Dispatch.InFrames(30, delegate()
			{
				CheckUpRoomDoorAnimation.GotoAndPlay("open");
				PlaySFX("waitingroom.door.open");

				Dispatch.InFrames(15, delegate()
				{
					ZanyAnimation.Visible = true;
					ZanyAnimation.GotoAndPlay("zanyWave");

					Dispatch.InFrames(120, delegate()
					{
						character.Character.State = CharacterState.InForCheckUp;
						LeaveWaitingRoom(new CheckUpRoomScene(character.Character));
					});
				});
			});
		}

		/// <summary>
		/// The character handles its own Drop. This handler is also the fallback for occupied fixed
		/// zones and for a second check-up drop.
		/// </summary>
		void DropCharacterOnExclusionZone(WaitingRoomDropZone dropZone, WaitingRoomCharacter character)
		{
			character.Drop();
		}

		/// <summary>
		/// Wraps the settled character in a new occupied zone with the exclusion handler, so
		/// another character released on top of it is ejected instead of stacking.
		/// OnCharacterDragBegin removes this zone again. OccupyFloorspace then claims a nearby
		/// waiting point without snapping to it.
		/// </summary>
		void DropCharacter(WaitingRoomCharacter character)
		{
			// drop character.

			var dropZone = new WaitingRoomDropZone(character.GetDropZoneBounds(), character.DisplayObject, DropCharacterOnExclusionZone);
			dropZone.Occupied = true;
			DropZones.Add(dropZone);
			character.DropZone = dropZone;

			// naturally fall to ground.

			character.Idle();
			OccupyFloorspace(character);
		}

		/// <summary>
		/// Updates every character, finds the idle character with the largest IdleTime and notes
		/// whether anyone is entering or walking. A falling character settles once it is no longer
		/// over any drop zone. The spawn, ambulance and movement timers advance only while nobody
		/// is leaving and no end sequence runs; otherwise they hold their values.
		/// </summary>
		public override void Update()
		{
			base.Update();

			WaitingRoomCharacter longestIdleCharacter = null;
			bool noCharacterMoving = true;

			foreach(var character in Characters)
			{
				character.Update();

				switch(character.State)
				{
					case WaitingRoomCharacterState.Idle:
					{
						if(longestIdleCharacter == null || character.IdleTime > longestIdleCharacter.IdleTime)
						{
							longestIdleCharacter = character;
						}

						break;
					}

					case WaitingRoomCharacterState.Entering:
					case WaitingRoomCharacterState.Walking:
					{
						noCharacterMoving = false;
						break;
					}

					case WaitingRoomCharacterState.Falling:
					{
						// A falling character keeps falling while its position lies inside any
						// zone, and it settles on the first update that finds it outside all of
						// them.
						var point = character.DisplayObject.Position;

						if(!HitTestDropZones(point))
						{
							DropCharacter(character);
							PlaySFX("waitingroom.character.drop");
						}

						break;
					}

					default:
						break;
				}
			}

			foreach(var character in LeavingCharacters)
			{
				character.Update();
			}

			Ambulance.Update();

			if(LeavingCharacters.Count == 0 && MinigameEndSequence == null)
			{
				// update ambulance.
				// play ambulance unless a character is entering or leaving the door.

				if(AmbulanceDelay > 0 && --AmbulanceDelay <= 0)
				{
					// When AmbulanceDelay counts down to 0, an active ambulance departs: the next
					// arrival is 1800 updates away and character arrivals are held back at least
					// 180. An inactive ambulance instead arrives, opens the door without a door
					// count and stays 1200. A delay already at 0, as set by tapping, skips the
					// toggle.
					if(Ambulance.IsActive())
					{
						Ambulance.Depart();
						CloseWaitingRoomDoor(false);
						AmbulanceDelay = AmbulanceInterval;
						AddCharacterDelay = Math.Max(AddCharacterDelay, MinEntranceInterval);
					}
					else
					{
						Ambulance.Arrive();
						OpenWaitingRoomDoor(false);
						AmbulanceDelay = AmbulanceDuration;
					}
				}

				// Characters arrive only while the ambulance is away. If AddCharacterDelay reaches
				// 0 with the room full, it stays at 0 until the last branch rearms it to 600 once
				// a place frees up. Each arrival pushes the ambulance at least 180 updates away.
				if(Ambulance.IsActive())
				{
					Ambulance.Update();
				}
				else if(AddCharacterDelay > 0)
				{
					if(--AddCharacterDelay <= 0 && Characters.Count < MaxCharacters)
					{
						AddNewCharacter();

						AddCharacterDelay = NextCharacterInterval;
						AmbulanceDelay = Math.Max(AmbulanceDelay, MinEntranceInterval);
					}
				}
				else if(Characters.Count < MaxCharacters)
				{
					AddCharacterDelay = NextCharacterInterval;
				}

				// move characters around.

				if(longestIdleCharacter != null && noCharacterMoving && MoveCharacterDelay > 0)
				{
					// The longest-idle character moves after MoveCharacterInterval consecutive
					// updates in which nobody enters or walks. The count stops at 0 once it fires,
					// so the next update takes the else branch and restarts it at 300. Any
					// movement, or having no idle character, also restarts it.
					if(--MoveCharacterDelay == 0)
					{
						WalkCharacterToRandomWaitingPoint(longestIdleCharacter);
					}
				}
				else
				{
					MoveCharacterDelay = MoveCharacterInterval;
				}
			}

			// update microphone recording time.

			if(VoiceRecordingFrames > -1)
			{
				VoiceRecordingFrames++;
			}

			// sort items by z order.
			
			Items.Sort(ZSortItems);
			
			// Items were just sorted front-first for hit testing; ZSortLayer children are sorted
			// the opposite way, smaller Y first.
			ZSortLayer.SortChildren(ZSortDisplayObjects);
		}

		/// <summary>
		/// Comparator for Items. Within one parent, larger Y sorts first. Across parents,
		/// ForegroundLayer items come before ZSortLayer items, which come before the rest, and
		/// items without a display object go last. For example, a character at Y 40 comes before
		/// one at Y 10, and any foreground item comes before both.
		/// </summary>
		int ZSortItems(WaitingRoomItem item1, WaitingRoomItem item2)
		{
			if(item1.DisplayObject == null && item2.DisplayObject == null) return 0;
			if(item1.DisplayObject == null) return 1;
			if(item2.DisplayObject == null) return -1;

			if(item1.DisplayObject.Parent == item2.DisplayObject.Parent)
			{
				if(item1.DisplayObject.Y > item2.DisplayObject.Y) return -1;
				if(item1.DisplayObject.Y < item2.DisplayObject.Y) return 1;

				return 0;
			}
			
			if(item1.DisplayObject.Parent == ForegroundLayer) return -1;
			if(item2.DisplayObject.Parent == ForegroundLayer) return 1;

			if(item1.DisplayObject.Parent == ZSortLayer) return -1;
			if(item2.DisplayObject.Parent == ZSortLayer) return 1;

			return 0;
		}

		/// <summary>
		/// Comparator for ZSortLayer children, with smaller Y first. A dragged or falling character
		/// over a drop zone instead sorts after whatever it is compared with, and child1 is checked
		/// before child2.
		/// </summary>
		int ZSortDisplayObjects(DisplayObject child1, DisplayObject child2)
		{
			var character = CharacterForDisplayObject(child1);

			if(character != null)
			{
				if(character.State == WaitingRoomCharacterState.Dragging || character.State == WaitingRoomCharacterState.Falling)
				{
					if(HitTestDropZones(character.DisplayObject.Position))
					{
						return 1;
					}
				}
			}

			character = CharacterForDisplayObject(child2);

			if(character != null)
			{
				if(character.State == WaitingRoomCharacterState.Dragging || character.State == WaitingRoomCharacterState.Falling)
				{
					if(HitTestDropZones(character.DisplayObject.Position))
					{
						return -1;
					}
				}
			}

			if(child1.Y > child2.Y) return 1;
			if(child1.Y < child2.Y) return -1;

			return 0;
		}

		/// <summary>
		/// Linear search over current Characters only, so leaving characters and props give null.
		/// </summary>
		WaitingRoomCharacter CharacterForDisplayObject(DisplayObject displayObject)
		{
			foreach(var character in Characters)
			{
				if(character.DisplayObject == displayObject)
					return character;
			}

			return null;
		}

		/// <summary>
		/// First zone in DropZones order that reports holding the object, or null.
		/// </summary>
		WaitingRoomDropZone DropZoneForDisplayObject(DisplayObject displayObject)
		{
			foreach(var dropZone in DropZones)
			{
				if(dropZone.HasDisplayObject(displayObject))
					return dropZone;
			}

			return null;
		}

		/// <summary>
		/// True if the point lies in any zone, including occupied zones and temporary character
		/// zones.
		/// </summary>
		bool HitTestDropZones(PointF point)
		{
			foreach(var dropZone in DropZones)
			{
				if(dropZone.HitTest(point))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Scans every point once from a random start, wrapping round. With 7 points and a start of
		/// 5, it checks 5, 6, 0, 1, 2, 3, 4 and returns the first free one, or null when all are
		/// taken.
		/// </summary>
		WaitingPoint GetAvailableWaitingPoint()
		{
			int initialIndex = MilliMath.RandomInt(WaitingPoints.Count);

			for(int i = 0; i < WaitingPoints.Count; i++)
			{
				var waitingPoint = WaitingPoints[(initialIndex + i) % WaitingPoints.Count];

				if(waitingPoint.Occupied == false)
				{
					return waitingPoint;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the nearest waiting point within lenience of position, comparing squared
		/// distances so no square root is needed. Occupied points are skipped unless
		/// includeOccupied is set. A lenience of 8 accepts points up to 8 away (squared 64).
		/// float.MaxValue squares to positive infinity, so with that lenience distance no longer
		/// limits the search.
		/// </summary>
		WaitingPoint GetWaitingPoint(PointF position, float lenience = 1f, bool includeOccupied = false)
		{
			WaitingPoint waitingPoint = null;
			float shortestLengthSquared = float.MaxValue;
			float lenienceSquared = lenience * lenience;

			foreach(WaitingPoint someWaitingPoint in WaitingPoints)
			{
				if(someWaitingPoint.Occupied && !includeOccupied)
					continue;

				var someLengthSquared = MilliMath.LengthSquared(MilliMath.Subtract(someWaitingPoint.Position, position));

				if(someLengthSquared <= lenienceSquared && someLengthSquared < shortestLengthSquared)
				{
					waitingPoint = someWaitingPoint;
					shortestLengthSquared = someLengthSquared;
				}
			}

			return waitingPoint;
		}

		/// <summary>
		/// The open animation starts only from a closed or closing label, so repeated calls do not
		/// restart it. Callers passing forCharacter true add to CharactersUsingDoor and must be
		/// paired with CloseWaitingRoomDoor(true).
		/// </summary>
		void OpenWaitingRoomDoor(bool forCharacter, bool playSound = true)
		{
			if(WaitingRoomDoorAnimation.CurrentLabel == "closed" || WaitingRoomDoorAnimation.CurrentLabel == "close")
			{
				WaitingRoomDoorAnimation.GotoAndPlay("open");
				if(playSound) PlaySFX("waitingroom.door.open");
			}

			if(forCharacter)
			{
				CharactersUsingDoor++;
			}
		}

		/// <summary>
		/// Decrements the count first, floored at 0. The door then closes only if it is open or
		/// opening, no ambulance is active and no character still holds it. With two characters
		/// entering the count is 2: the first close drops it to 1 and the door stays open, and the
		/// second close shuts it.
		/// </summary>
		void CloseWaitingRoomDoor(bool forCharacter, bool playSound = true)
		{
			if(forCharacter)
			{
				CharactersUsingDoor = Math.Max(CharactersUsingDoor - 1, 0);
			}

			if(WaitingRoomDoorAnimation.CurrentLabel == "closed" || WaitingRoomDoorAnimation.CurrentLabel == "close")
			{
				return;
			}

			if(Ambulance.IsActive()) return;

			if(CharactersUsingDoor > 0)
			{
				return;
			}

			WaitingRoomDoorAnimation.GotoAndPlay("close");
			if(playSound) PlaySFX("waitingroom.door.close");
		}

		/// <summary>
		/// Claims the nearest waiting point for a character standing on the floor and blocks that
		/// spot in pathfinding. During an end sequence, a character inside MinigameCharacterArea
		/// takes the nearest point at any distance. Otherwise only a point within 8 counts, and
		/// with none in range the character holds no point.
		/// </summary>
		void OccupyFloorspace(WaitingRoomCharacter character, bool snapToWaitingPoint = false)
		{
			if(MinigameEndSequence != null && MinigameCharacterArea.Contains(character.DisplayObject.Position))
			{
				// if the character is on top of the area that avatar characters appear in, place them at the nearest waiting point,
				// even if that point is occupied, because it's going to be overwritten when the avatar enters the waiting room.
				character.WaitingPoint = GetWaitingPoint(character.DisplayObject.Position, float.MaxValue, false);
			}
			else
			{
				character.WaitingPoint = GetWaitingPoint(character.DisplayObject.Position, 8);
			}

			if(character.WaitingPoint != null)
			{
				if(snapToWaitingPoint)
				{
					character.DisplayObject.Position = character.WaitingPoint.Position;
				}

				character.WaitingPoint.Occupied = true;
				pathfinding.Disable(character.WaitingPoint.Position);
			}
		}

		/// <summary>
		/// Frees the old point first so it does not block the search or the path out. From a random
		/// start, each free point is tried until one has a path. That point is reserved in both the
		/// flag and pathfinding before walking starts, so no other character can pick it in the
		/// meantime. If no point works, the old point is reclaimed and false is returned, leaving
		/// the character where it is.
		/// </summary>
		bool WalkCharacterToRandomWaitingPoint(WaitingRoomCharacter character, Action<WaitingRoomCharacter> onComplete = null)
		{
			// clear existing waiting point.

			var oldWaitingPoint = character.WaitingPoint;

			if(oldWaitingPoint != null)
			{
				pathfinding.Enable(oldWaitingPoint.Position);
				oldWaitingPoint.Occupied = false;
				character.WaitingPoint = null;
			}
			
			// find new waiting point.

			int initialIndex = MilliMath.RandomInt(WaitingPoints.Count);
			
			for(int i = 0; i < WaitingPoints.Count; i++)
			{
				var waitingPoint = WaitingPoints[(initialIndex + i) % WaitingPoints.Count];

				if(waitingPoint.Occupied) continue;
				
				var path = pathfinding.FindPath(character.DisplayObject.Position, waitingPoint.Position);
				if(path == null) continue;

				// walk to waiting point.
				
				waitingPoint.Occupied = true;
				character.WaitingPoint = waitingPoint;
				pathfinding.Disable(waitingPoint.Position);

				character.Walk(path, onComplete);

				return true;
			}

			// failed to get waiting point, restore original waiting point.

			if(oldWaitingPoint != null)
			{
				pathfinding.Disable(oldWaitingPoint.Position);
				oldWaitingPoint.Occupied = true;
				character.WaitingPoint = oldWaitingPoint;
			}

			return false;
		}

		/// <summary>
		/// Walks to LandingPosition. If the character is idle when the walk completes, it is passed
		/// to DropCharacterOnMainEntrance one frame later and leaves.
		/// </summary>
		bool WalkCharacterToDoor(WaitingRoomCharacter character)
		{
			return WalkCharacterToPosition(character, LandingPosition, delegate(WaitingRoomCharacter obj)
			{
				if(character.State == WaitingRoomCharacterState.Idle)
				{
					Dispatch.InFrames(1, delegate()
					{
						DropCharacterOnMainEntrance(null, character);
					});
				}
			});
		}

		/// <summary>
		/// Works like WalkCharacterToRandomWaitingPoint but for any target, which is not reserved.
		/// When there is no path, the old waiting point is restored and false is returned.
		/// </summary>
		bool WalkCharacterToPosition(WaitingRoomCharacter character, PointF position, Action<WaitingRoomCharacter> onComplete = null)
		{
			// clear existing waiting point.

			var oldWaitingPoint = character.WaitingPoint;

			if(oldWaitingPoint != null)
			{
				pathfinding.Enable(oldWaitingPoint.Position);
				oldWaitingPoint.Occupied = false;
				character.WaitingPoint = null;
			}

			// find path to the target position.

			var path = pathfinding.FindPath(character.DisplayObject.Position, position);

			if(path != null)
			{
				character.Walk(path, onComplete);
				return true;
			}

			// failed to get path, restore original waiting point.

			if(oldWaitingPoint != null)
			{
				pathfinding.Disable(oldWaitingPoint.Position);
				oldWaitingPoint.Occupied = true;
				character.WaitingPoint = oldWaitingPoint;
			}

			return false;
		}

		/// <summary>
		/// Removes the character from touch, from Characters and from the saved waiting list at
		/// once. It stays in LeavingCharacters so it keeps updating and Update's spawn and
		/// ambulance logic pauses. After 30 frames it walks to the entrance, then straight to
		/// ExitPosition behind the door mask, and releases its hold on the door. It is disposed 60
		/// frames later.
		/// </summary>
		void ExitCharacter(WaitingRoomCharacter character)
		{
			// clean up.

			Items.Remove(character);
			Characters.Remove(character);

			// Prevents a duplicate entry if ExitCharacter runs again for the same character.
			if(LeavingCharacters.Contains(character) == false)
			{
				LeavingCharacters.Add(character);
			}
			
			Character.RemoveWaitingCharacter(character.Character);
			
			// walk off screen.
			
			OpenWaitingRoomDoor(true);

			Dispatch.InFrames(30, delegate() {
				WalkCharacterToPosition(character, EntrancePosition, delegate(WaitingRoomCharacter obj) {
					character.Walk(new List<PointF> { ExitPosition }, null);

					MoveCharacterOutside(character);
					CloseWaitingRoomDoor(true);

					Dispatch.InFrames(60, delegate() {
						LeavingCharacters.Remove(character);
						character.Dispose();
					});
				});
			});
		}

		/// <summary>
		/// Reparents below the door only when needed; the mask then cuts the character to the
		/// doorway.
		/// </summary>
		void MoveCharacterOutside(WaitingRoomCharacter character)
		{
			var parent = WaitingRoomDoorAnimation.Parent;

			if(character.DisplayObject.Parent != parent)
			{
				parent.InsertBelow(character.DisplayObject, WaitingRoomDoorAnimation);
				character.DisplayObject.MaskObject = WaitingRoomDoorMask;
			}
		}

		/// <summary>
		/// Reverses MoveCharacterOutside by removing the mask and returning the character to the
		/// Y-sorted layer.
		/// </summary>
		void MoveCharacterInside(WaitingRoomCharacter character)
		{
			if(character.DisplayObject.Parent != ZSortLayer)
			{
				character.DisplayObject.MaskObject = null;
				ZSortLayer.AddChild(character.DisplayObject);
			}
		}

		void BackToTitleScreen()
		{
			LeaveWaitingRoom(new TitleScene());
		}

		void LaunchMinigame()
		{
			LeaveWaitingRoom(MinigameScene.Create(NextMinigameId));
		}

		/// <summary>
		/// Saves every character still in Characters, including one marked InForCheckUp, before
		/// switching scene. Leaving characters were already removed from the saved list in
		/// ExitCharacter.
		/// </summary>
		void LeaveWaitingRoom(App4Node targetScene)
		{
			foreach(var characterState in Characters)
			{
				Character.UpdateWaitingCharacter(characterState.Character);
			}

			App.SetScene(targetScene);
		}

		/// <summary>
		/// Without permission, it asks for it, retries on grant and shows instructions on refusal.
		/// With permission, a microphone is created only if none exists and an EventHandler is
		/// available, and its three voice events are routed to the handlers above.
		/// </summary>
		void AddMicrophone()
		{
			var app = ioc.Resolve<IApp4Interface>();

			if(app.HasMicriphonePermission() == false)
			{
				app.RequestMicrophonePermission(delegate(bool permissionGranted) {
					if(permissionGranted)
					{
						AddMicrophone();
					}
					else
					{
						app.PresentMicrophonePermissionInstructions();
					}
				});

				return;
			}

			if(Microphone == null && EventHandler != null)
			{
				Microphone = ioc.Resolve<IMicrophone>();
				Microphone.Configure(0.4f, 3.0, 0.5);

				EventHandler.Listen<MicrophoneData>("MICROPHONE_VOICE_DETECT", OnVoiceDetect);
				EventHandler.Listen<MicrophoneData>("MICROPHONE_VOICE_CANCEL", OnVoiceCancel);
				EventHandler.Listen<MicrophoneData>("MICROPHONE_VOICE_COMPLETE", OnVoiceComplete);
			}
		}

		/// <summary>
		/// Unlistens by event name and drops the microphone reference; a second call does nothing.
		/// </summary>
		void RemoveMicrophone()
		{
			if(Microphone != null)
			{
				if(EventHandler != null)
				{
					EventHandler.Unlisten("MICROPHONE_VOICE_DETECT");
					EventHandler.Unlisten("MICROPHONE_VOICE_CANCEL");
					EventHandler.Unlisten("MICROPHONE_VOICE_COMPLETE");
				}

				Microphone = null;
			}
		}

		/// <summary>
		/// Removes the microphone listeners before the base cleanup.
		/// </summary>
		public override void Dispose()
		{
			RemoveMicrophone();
			base.Dispose();
		}

		public bool CanGoBack()
		{
			return true;
		}

		/// <summary>
		/// Same as pressing the home button.
		/// </summary>
		public void GoBack()
		{
			BackToTitleScreen();
		}
	}
}
