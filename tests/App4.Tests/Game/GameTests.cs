/*
 * Drives the game end to end through the host's text commands and checks what it shows and plays.
 * The constructor resets the host, registers the program, starts the splash activity and renders
 * one frame, so each test begins on the intro scene. Tests then issue touch, drag and frame
 * commands and check the current scene, the clip labels of named display objects and the sounds
 * the audio engine has recorded. ToTitle and ToWaitingRoom chain to reach later scenes, and
 * IdlePatient polls in steps of 20 frames until a patient is free to handle. All state lives in
 * static host and container singletons, so the reset must come before anything else.
 */
using System;
using System.Linq;
using Android.StandIn;
using AndroidHost;
using App4.Core;
using Millipede.Core;
using Millipede.Droid;
using TinyIoC;
using TK421;
using Xunit;

namespace App4.Tests.Game
{
    /// <summary>The game, started from SplashActivity and driven by the host's game commands.</summary>
    public class GameTests
    {
        /// <summary>
        /// Display-object names of the patients; Clip lowercases the first letter to build label
        /// names, so "Loopy" becomes "loopyIdle".
        /// </summary>
        static readonly string[] Patients = { "Loopy", "Boffo", "Dumbbell", "Madcap" };

        /// <summary>
        /// xUnit builds a new instance for each test, so this setup runs before every test.
        /// </summary>
        public GameTests()
        {
            // Clears host state left by the previous test before the program registers into it.
            Host.Reset();
            Program.Register();
            Host.Start("App4.Droid.SplashActivity");
            // One frame makes the intro scene current; the intro test asserts it with no further
            // frames.
            Frames(1);
        }

        /// <summary>
        /// Execute returns null when a command succeeds, and any non-null result fails the test
        /// with that value shown.
        /// </summary>
        static void Run(string command) => Assert.Null(Program.Execute(command));

        /// <summary>
        /// All timing in these tests is counted in rendered frames, not in seconds.
        /// </summary>
        static void Frames(int count) => Run("frames " + count);

        static AppNode Scene => GameScreen.Scene;

        static Core.App4 Game => IoC.Resolve<Core.App4>();

        /// <summary>
        /// A cast to the concrete engine exposes the Played list and OutputPaused; another
        /// registered implementation would throw InvalidCastException here.
        /// </summary>
        static AudioEngine Audio => (AudioEngine)TinyIoCContainer.Current.Resolve<IAudioEngine>();

        /// <summary>
        /// A plain cast lets a null from Find through as null, which IdlePatient relies on with its
        /// null-conditional check.
        /// </summary>
        static AnimatedDisplayObject Object(string path) => (AnimatedDisplayObject)GameScreen.Find(path);

        /// <summary>
        /// Looks through every sound recorded so far, so a sound counts even after it has stopped.
        /// </summary>
        static bool Played(string sound) => Audio.Played.Any(v => v.Name == sound);

        /// <summary>The label name the character's clips start with (loopyIdle, boffoTapA ...).</summary>
        static string Clip(string patient, string clip) => char.ToLower(patient[0]) + patient.Substring(1) + clip;

        static void ToTitle()
        {
            // 125 frames is the span these tests give the intro to hand over to the title.
            Frames(125);
            Assert.IsType<TitleScene>(Scene);
        }

        static void ToWaitingRoom()
        {
            ToTitle();
            Run("touch buttonPlay");
            // The scene switch after the touch needs frames to happen before the type check.
            Frames(2);
            Assert.IsType<WaitingRoomScene>(Scene);
        }

        /// <summary>Renders until a patient other than those given stands idle in the room (not masked by the doorway); its name.</summary>
        static string IdlePatient(params string[] besides)
        {
            // Checks every 20 frames for up to 2000 frames, which is at most 100 checks.
            for (int frame = 0; frame < 2000; frame += 20)
            {
                // A patient qualifies only if its object exists, its label is exactly the idle
                // clip and it has no mask, so one still in the doorway is skipped.
                var idle = Patients.Except(besides).FirstOrDefault(p => Object(p)?.CurrentLabel == Clip(p, "Idle") && Object(p).MaskObject == null);
                if (idle != null) return idle;
                Frames(20);
            }
            // Reaching this means no qualifying patient showed up within 2000 frames.
            throw new Exception("No patient came in");
        }

        [Fact]
        public void TheIntroPlaysItsSoundAndClipThenTheTitleShowsWithItsMusic()
        {
            Assert.IsType<IntroScene>(Scene);
            Assert.True(Played("sfx.splash"));
            var clip = Object("loopy");
            Assert.True(clip.Playing);

            // Twice the clip's frame count gives the intro room to end and switch to the title.
            Frames(2 * clip.TotalFrames);
            Assert.IsType<TitleScene>(Scene);
            // The title music must be playing at half volume and not stopped.
            Assert.Contains(Audio.Played, v => v.Name == "music.bg.main" && v.Volume == 0.5f && !v.Stopped);
        }

        [Fact]
        public void TitleParentsScrollsHomeAndBackReturnAndPlayOpensTheWaitingRoom()
        {
            ToTitle();
            Run("touch buttonParents");
            Frames(2);
            var content = GameScreen.Find("parentsContent");
            Assert.True(content.Parent.Visible);
            float top = content.Y;
            // Drags the parents content 100 units up, then the 30 frames let the scroll settle.
            Run("drag parentsContent 0,-100");
            Frames(30);
            // The content must end up more than 100 units above where it started.
            Assert.True(content.Y < top - 100);

            Run("touch ButtonHome");
            Frames(2);
            Assert.False(content.Parent.Visible);
            Run("touch buttonParents");
            Frames(2);
            // Back closes the reopened parents panel in the same way the home button does.
            Run("back");
            Assert.False(content.Parent.Visible);

            Run("touch buttonPlay");
            Frames(2);
            Assert.IsType<WaitingRoomScene>(Scene);
        }

        [Fact]
        public void WaitingRoomPatientsWalkInAndAreTappedWeighedMeasuredSeatedAndSentOut()
        {
            ToWaitingRoom();
            var name = IdlePatient();
            var patient = Object(name);
            Assert.True(Played("waitingroom.door.open"));

            Run("touch " + name);
            // Tap clips carry a suffix after the name (boffoTapA), so only the prefix is checked.
            Assert.StartsWith(Clip(name, "Tap"), patient.CurrentLabel);

            Run($"drag {name} scales");
            Frames(45);
            float weight = Character.GetWaitingCharacters().Single(c => c.Name.ToString() == name).Weight;
            // The arrow turns π times the weight, checked to 3 decimals; a weight of 0.5 gives
            // about 1.571.
            Assert.Equal(Math.PI * weight, Object("scales/arrow").Rotation, 3);
            Assert.True(Played("shared.ding"));

            Run($"drag {name} stadiometer");
            Assert.StartsWith(Clip(name, "Stretch"), patient.CurrentLabel);
            Assert.True(Played("waitingroom.character.stretch"));

            Run($"drag {name} forward_chair_1");
            Assert.StartsWith(Clip(name, "Chair"), patient.CurrentLabel);

            Run($"drag {name} door_mask");
            // The patient leaves the waiting list as soon as it is dropped on the door.
            Assert.DoesNotContain(Character.GetWaitingCharacters(), c => c.Name.ToString() == name);
            Frames(400);
            // After 400 frames the walk-out is over and the object is detached from the scene.
            Assert.Null(patient.Parent);
        }

        [Fact]
        public void WaitingRoomTelevisionPlantAndPublicAddressRespond()
        {
            ToWaitingRoom();
            Run("touch television/button_1");
            Assert.Equal("channelA", Object("television/screen").CurrentLabel);
            Assert.Equal("down", Object("television/button_1").CurrentLabel);
            Assert.True(Played("global.sfx.button_click"));

            Run("touch large_plant");
            Assert.Equal("tap", Object("large_plant").CurrentLabel);
            Assert.True(Played("waitingroom.plant"));

            Run("touch pa_system/power_button");
            Assert.Equal("on", Object("pa_system/light").CurrentLabel);
            Assert.NotNull(Host.PendingPermissionRequest);
            Run("allow");
            var microphone = (Microphone)TinyIoCContainer.Current.Resolve<IMicrophone>();
            Assert.True(microphone.Listening);

            // Chooses whichever pitch button is currently up, so the touch is sure to press it
            // down.
            var pitch = new[] { "button_1", "button_2", "button_3" }.First(b => Object("pa_system/" + b).CurrentLabel == "up");
            Run("touch pa_system/" + pitch);
            Assert.Equal("down", Object("pa_system/" + pitch).CurrentLabel);
            Run("speak 60");
            // Speaking while listening leaves exactly one played-back recording.
            Assert.Single(microphone.PlayedBack);
        }

        [Fact]
        public void APatientDroppedOnTheCheckUpDoorwayIsCheckedWithEachTool()
        {
            ToWaitingRoom();
            var name = IdlePatient();
            // Captured before the scene changes so the patient's own sounds and blood pressure can
            // be checked later.
            var registered = Character.GetWaitingCharacters().Single(c => c.Name.ToString() == name);
            Run($"drag {name} surgery_doors_mask");
            // 170 frames cover the move from the waiting room into the check-up room.
            Frames(170);
            Assert.IsType<CheckUpRoomScene>(Scene);
            var patient = Object(name);
            Frames(40);

            Run("drag bandaid 0,14");
            // The dragged band-aid is added under the patient's body/bandaids group.
            Assert.NotNull(GameScreen.Find(name + "/body/bandaids/Bandaid"));
            Run("touch Bandaid");
            Assert.StartsWith("pop", Object("Bandaid").CurrentLabel);

            Run("drag tongue_depressor 0,55");
            Assert.StartsWith(Clip(name, "Ahh"), patient.CurrentLabel);
            Assert.True(Played("checkup.ahh"));
            Frames(130);

            Run("drag thermometer 0,14");
            Assert.Equal(Clip(name, "Thermometer"), patient.CurrentLabel);
            Assert.True(Played(registered.ThermometerSound));
            Frames(30);

            // Down, move and up are separate commands so the stethoscope is still held when the
            // monitor and heartbeat are checked.
            Run("down stethoscope");
            Run("move 0,45");
            Assert.True(Object("heart_monitor").Visible);
            Assert.True(Played(registered.HeartbeatSound));
            Run("up");

            Run("drag blood_pressure 0,14");
            // Four pump presses, 12 frames apart, fill the cuff.
            for (int press = 0; press < 4; press++)
            {
                Run("touch blood_pressure/pump");
                Frames(12);
            }
            // The dial shows frame 1 + 100 × blood pressure, truncated; a pressure of 0.5 gives
            // frame 51.
            Assert.Equal((int)(1 + 100 * registered.BloodPressure), Object("blood_pressure/dial").CurrentFrame);
            Assert.True(Played("shared.ding"));

            Run("down x_ray");
            Run("move 0,0");
            // Dropped near its mask, the x-ray snaps onto the mask's position.
            Assert.Equal(Object("x_ray").Position, GameScreen.Find("x_ray_mask").Position);
            Assert.True(Played("checkup.xray"));
            Run("up");

            Run("touch ButtonBack");
            Frames(2);
            Assert.IsType<WaitingRoomScene>(Scene);
        }

        [Fact]
        public void TheAmbulanceArrivesAndATapStartsTheNextMinigameWhichBackLeaves()
        {
            ToWaitingRoom();
            // 1850 frames give the ambulance time to arrive and settle into its idle loop.
            Frames(1850);
            Assert.Equal("idleLoop", Object("Ambulance").CurrentLabel);
            Run("touch Ambulance");
            Assert.True(Played("waitingroom.ambulance.horn"));
            Frames(120);
            // Which minigame opens is not fixed, so only the base scene type is checked.
            Assert.IsAssignableFrom<MinigameScene>(Scene);

            Run("touch ButtonBack");
            Frames(2);
            Assert.IsType<WaitingRoomScene>(Scene);
        }

        static void StartMinigame(MinigameId id)
        {
            // Sets the minigame scene directly, bypassing the ambulance, then lets 25 frames pass
            // so it can set up.
            Game.SetScene(MinigameScene.Create(id));
            Frames(25);
        }

        [Fact]
        public void BeeStingsEndsWhenEveryStingIsSoothedWithTheEndSequenceInTheWaitingRoom()
        {
            StartMinigame(MinigameId.BeeStings);
            // A sting soothed before it shows stays hidden.
            Run("touch sting_1");
            Frames(40);
            Assert.False(Object("sting_1").Visible);
            Run("touch doofus");
            Assert.Equal("doofusTap", Object("doofus").CurrentLabel);
            // Touches every sting from 1 to 8, sting_1 again included, yet the minigame does not
            // end without sting_9.
            for (int sting = 1; sting <= 8; sting++) Run("touch sting_" + sting);
            Frames(200);
            Assert.IsType<BeeStingsMinigameScene>(Scene);

            Run("touch sting_9");
            Frames(130);
            // Soothing the last sting returns to the waiting room, where the end sequence plays.
            Assert.IsType<WaitingRoomScene>(Scene);
            Assert.True(Played("bee.success"));
            Assert.Equal("outro", Object("Doofus").CurrentLabel);
        }

        [Fact]
        public void SnakeTangleSnapsBackWhenPulledTheWrongWayAndEndsWhenPulledToTheEnd()
        {
            StartMinigame(MinigameId.SnakeTangle);
            // A drag from right to left pulls the snake the wrong way and it springs back.
            Run("drag 200,0 -200,0 2");
            Assert.True(Played("snake.spring.release"));
            Assert.Equal("pullWrongWaySnapBack", Object("Mishap").CurrentLabel);

            // A drag from left to right, ending at 230, pulls the snake free and ends the
            // minigame.
            Run("drag -200,0 230,0 5");
            Frames(60);
            Assert.True(Played("snake.release"));
            Assert.IsType<WaitingRoomScene>(Scene);
        }

        [Fact]
        public void StomachAcheKeepsJunkInsideAndEndsWhenAllIsDraggedOut()
        {
            StartMinigame(MinigameId.StomachAche);
            Run("drag junk_2 300,50");
            // Dragged 300 units right, the junk is held at an X between 0 and 135 and stays in the
            // scene.
            Assert.InRange(Object("junk_2").X, 0, 135);
            Assert.NotNull(Object("junk_2").Parent);

            foreach (var junk in new[] { "junk_1", "junk_2", "junk_3" }) Run($"drag {junk} -54,-100");
            // Each of the three pieces dragged out plays one whoosh sound.
            Assert.Equal(3, Audio.Played.Count(v => v.Name.StartsWith("stomach.whoosh")));
            Frames(60);
            Assert.IsType<WaitingRoomScene>(Scene);
        }

        [Fact]
        public void BackOnTheTitleMovesTheTaskToTheBackground()
        {
            ToTitle();
            Run("back");
            Assert.True(Host.InBackground);
            Assert.True(Audio.OutputPaused);
            // The frame counter must not move while the task is in the background.
            int rendered = GameScreen.Frames;
            Frames(10);
            Assert.Equal(rendered, GameScreen.Frames);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheMicrophoneDialogsAskAgainAfterADenialAndAnswerAllowOrDeny(bool allow)
        {
            // The microphone dialog is already showing after the constructor's setup.
            Assert.Contains(Host.Dialogs, d => d.Title == "Allow microphone access");
            Run("dialog Got it!");
            Run("deny");
            // After a denial the game asks again with a confirmation dialog.
            Assert.Equal("Are you sure?", Host.Dialogs.Last().Title);
            Run(allow ? "dialog Allow" : "dialog Deny");
            // Only the Allow answer leaves a permission request pending.
            Assert.Equal(allow, Host.PendingPermissionRequest != null);
            if (allow)
            {
                Run("allow");
                Assert.Contains(Android.Manifest.Permission.RecordAudio, Host.GrantedPermissions);
            }
        }

        [Fact]
        public void BackIsTakenByEveryPlayingSceneButNotByTheIntroOrTitle()
        {
            // On the intro scene the game does not take back.
            Assert.False(Game.CanGoBack());
            ToTitle();
            Assert.False(Game.CanGoBack());
            Run("touch buttonParents");
            Frames(2);
            Assert.True(Game.CanGoBack());

            Game.SetScene(new WaitingRoomScene());
            Assert.True(Game.CanGoBack());
            // Uses a new character when there is one, otherwise the first waiting one.
            Game.SetScene(new CheckUpRoomScene(Character.GetNewCharacter() ?? Character.GetWaitingCharacters()[0]));
            Assert.True(Game.CanGoBack());
            Game.SetScene(MinigameScene.Create(MinigameId.SnakeTangle));
            Assert.True(Game.CanGoBack());
            // Back from a minigame returns to the waiting room.
            Run("back");
            Assert.IsType<WaitingRoomScene>(Scene);
        }

        [Fact]
        public void APatientDroppedOnTakenScalesOrAWallFallsClearAndLandsAndLeavingTheScalesResetsTheArrow()
        {
            ToWaitingRoom();
            var first = IdlePatient();
            Run($"drag {first} scales");
            // Excludes the first patient, who is now on the scales.
            var second = IdlePatient(first);
            Run($"drag {second} scales");
            Assert.StartsWith(Clip(second, "Wobble"), Object(second).CurrentLabel);
            Frames(60);
            Assert.Equal(Clip(second, "Idle"), Object(second).CurrentLabel);
            // After the wobble the second patient lands back as idle at a Y above -14.
            Assert.True(Object(second).Y > -14);

            var onScales = Object(first).Position;
            // Grabs the first patient 45 units above its position and throws it toward the
            // top-left wall.
            Run($"drag {onScales.X},{onScales.Y - 45} -250,-150");
            Frames(90);
            // With the scales left empty the arrow goes back to zero.
            Assert.Equal(0, Object("scales/arrow").Rotation, 3);
            Assert.Equal(Clip(first, "Idle"), Object(first).CurrentLabel);
            Assert.True(Object(first).Y > -14);
        }
    }
}
