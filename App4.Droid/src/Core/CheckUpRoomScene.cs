/*
 * A check-up mini-game scene. It builds a room with the character's clip loaded twice: a visible
 * body, and a skeleton seen only through an X-ray mask. It adds a bandaid layer, a heart monitor
 * and six draggable tools, then routes touches from one full-screen touch area to whatever is hit.
 * At most one tool is in use at a time, held in ActiveItem. Each tool's drag callbacks decide
 * whether it acts on the character and which sounds start or stop, or whether it goes back to the
 * dock. Prepare declares assets before Begin builds the display tree, and Update ticks every part
 * each frame.
 */
using System.Collections.Generic;
using System.Drawing;

using TK421;

using Millipede.Core;

namespace App4.Core
{
    public class CheckUpRoomScene : App4Node
    {

        /// <summary>
        /// Wraps the chosen character; Character.Character supplies its templates and sounds.
        /// </summary>
        CheckUpCharacter Character;
        /// <summary>
        /// Part of the background, kept invisible, that is the skeleton clip's MaskObject, so the
        /// skeleton shows only where the mask sits. It follows the X-ray tool.
        /// </summary>
        DisplayObject SkeletonMask;
        /// <summary>
        /// Bandaids stuck on the body clip; tapping the character is allowed only while this is
        /// empty.
        /// </summary>
        BandaidLayer BandaidLayer;

        /// <summary>
        /// List order sets the stagger of the dock highlights and the touch priority in TouchItem,
        /// where the first hit wins.
        /// </summary>
        List<CheckUpItem> Items;

        HeartMonitor HeartMonitor;

        /// <summary>
        /// Tool picked up or in use, or null when all are docked. Most drop handlers reset it. The
        /// thermometer and the cuff on a hit, and the tongue depressor after an early drop, stay
        /// active until their callback or the next tool pick-up.
        /// </summary>
        CheckUpItem ActiveItem;

        TouchArea TouchArea;

        /// <summary>
        /// Only wraps the character; all display objects are built in Begin.
        /// </summary>
        public CheckUpRoomScene(Character character)
        {
            Character = new CheckUpCharacter(character);
        }

        public override void Prepare()
        {
            // Template names used later carry these library prefixes, such as "check_up_room." and
            // "ui.".
            RequireLibrary("check_up_room", "check_up_room.", true, true);
            RequireLibrary("ui", "ui.", true, true);

            RequireSFX(new string[] {
                "checkup.bandaid1",
                "checkup.bandaid2",
                "checkup.pop1",
                "checkup.pop2",
                "checkup.pump",
                "checkup.thermometer.boffo",
                "checkup.thermometer.dumbbell",
                "checkup.thermometer.loopy",
                "checkup.thermometer.madcap",
                "checkup.xray",
                "shared.ding",
            });

            // The heartbeat sounds stream as loops, so they play until cleared when the
            // stethoscope leaves the chest or is dropped.
            RequireAudio(Character.Character.HeartbeatSound, null, AudioPlayMode.StreamLoop);
            RequireAudio("checkup.ahh");
            RequireAudio("checkup.heartbeat.boffo", null, AudioPlayMode.StreamLoop);
            RequireAudio("checkup.heartbeat.dumbbell", null, AudioPlayMode.StreamLoop);
            RequireAudio("checkup.heartbeat.loopy", null, AudioPlayMode.StreamLoop);
            RequireAudio("checkup.heartbeat.madcap", null, AudioPlayMode.StreamLoop);

            RequireAudio("music.bg.puzzle", null, AudioPlayMode.StreamLoop);

        }

        public override void Begin()
        {

            // Stops earlier audio before starting the looping background music at 0.5.
            audioEngine.Clear();
            PlaySFX("music.bg.puzzle",0.5f,0f);

            float width = ScreenFit.Width * 0.5f;
            float height = ScreenFit.Height * 0.5f;

            // Moving the view origin to the screen centre makes every position below
            // centre-relative; the touch area and back button use (-width, -height) as the
            // top-left corner.
            View.X = width;
            View.Y = height;

            DisplayObject background = graphicsEngine.LoadFromTemplate("check_up_room.CheckUpRoom");
            View.AddChild(background);

            AnimatedDisplayObject humanAnimation = graphicsEngine.LoadFromTemplate(Character.Character.TemplateName) as AnimatedDisplayObject;
            humanAnimation.Position = background["mat"].Position;
            View.AddChild(humanAnimation);

            // The name "bandaids" lets Update tell whether the body still holds this layer.
            DisplayObject bandaids = graphicsEngine.LoadFromTemplate(Character.Character.BandaidsTemplateName);
            bandaids.Name = "bandaids";
            humanAnimation["body"].AddChild(bandaids);

            // A second copy of the same character template, placed over the first and masked,
            // serves as the skeleton.
            AnimatedDisplayObject skeletonAnimation = graphicsEngine.LoadFromTemplate(Character.Character.TemplateName) as AnimatedDisplayObject;
            skeletonAnimation.Position = humanAnimation.Position;
            View.AddChild(skeletonAnimation);

            SkeletonMask = background["x_ray_mask"];
            SkeletonMask.Visible = false;
            SkeletonMask.Shader = graphicsEngine.EffectManager.LoadEffect("Shader.vsh","DiscardShader.fsh",true);
            View.AddChild(SkeletonMask);

            skeletonAnimation.MaskObject = SkeletonMask;

            Character.Init(humanAnimation,skeletonAnimation);

            BandaidLayer = new BandaidLayer(bandaids,View);

            Items = new List<CheckUpItem>();

            CheckUpItem tongueDepressorItem = new CheckUpItem(background["tongue_depressor"] as AnimatedDisplayObject);
            tongueDepressorItem.HitOffset = new PointF(0,-40);
            tongueDepressorItem.OnDragBegin = OnPickUpItem;
            tongueDepressorItem.OnDragMove = OnMoveTongueDepressor;
            tongueDepressorItem.OnDragEnd = OnDropTongueDepressor;

            CheckUpItem thermometerItem = new CheckUpItem(background["thermometer"] as AnimatedDisplayObject);
            thermometerItem.OnDragBegin = OnPickUpItem;
            thermometerItem.OnDragMove = OnMoveItem;
            thermometerItem.OnDragEnd = OnDropThermometer;

            CheckUpItem stethoscopeItem = new CheckUpItem(background["stethoscope"] as AnimatedDisplayObject);
            stethoscopeItem.OnDragBegin = OnPickUpStethoscope;
            stethoscopeItem.OnDragMove = OnMoveStethoscope ;
            stethoscopeItem.OnDragEnd = OnDropStethoscope;

            // The blood-pressure cuff is a CheckUpItem subclass that adds touch and sound hooks.
            Sphygmomanometer sphygmomanometerItem = new Sphygmomanometer(background["blood_pressure"] as AnimatedDisplayObject);
            sphygmomanometerItem.OnDragBegin = OnPickUpSphygmomanometer;
            sphygmomanometerItem.OnDragMove = OnMoveItem;
            sphygmomanometerItem.OnDragEnd = OnDropSphygmomanometer;
            sphygmomanometerItem.OnTouchDown = OnTouchSphygmomanometer;
            sphygmomanometerItem.OnTriggerSound = OnPlayItemSound;

            CheckUpItem bandaidItem = new CheckUpItem(background["bandaid"] as AnimatedDisplayObject);
            bandaidItem.OnDragBegin = OnPickUpItem;
            bandaidItem.OnDragMove = OnMoveItem;
            bandaidItem.OnDragEnd = OnDropBandaid;

            AnimatedDisplayObject shapesAnimation = bandaidItem.Animation["shapes"] as AnimatedDisplayObject;
            // Starts the dock bandaid on a random frame of its shapes clip.
            shapesAnimation.GotoAndStop(MilliMath.RandomInt(1,shapesAnimation.TotalFrames+1));

            CheckUpItem xrayItem = new CheckUpItem(background["x_ray"] as AnimatedDisplayObject);
            xrayItem.OnDragBegin = OnPickUpXRayDevice;
            xrayItem.OnDragMove = OnMoveXRayDevice;
            xrayItem.OnDragEnd = OnDropXRayDevice;

            Items.Add(tongueDepressorItem);
            Items.Add(thermometerItem);
            Items.Add(stethoscopeItem);
            Items.Add(sphygmomanometerItem);
            Items.Add(bandaidItem);
            Items.Add(xrayItem);

            DisplayObject dock = background["dock"];
            PointF dockPosition = dock.Position;
            // The dock moves to (0, height), the bottom edge in centre-relative terms, and each
            // tool keeps its authored offset from it. Example: dock authored at (0,300), tool at
            // (100,280), height 384: the tool lands at (0,384)+(100,-20) = (100,364).
            PointF dockDisplacement = new PointF(0,height);
            dock.Position = dockDisplacement;

            int delay = 0;
            int delayInterval = 6;
            foreach(CheckUpItem item in Items)
            {

                PointF itemPosition = MilliMath.Add(dockDisplacement, MilliMath.Subtract(item.Animation.Position, dockPosition));
                item.DockPosition = itemPosition;

                item.Animation.Position = itemPosition;
                View.AddChild(item.Animation);
                // Highlights are staggered 6 frames apart: 0, 6, 12, 18, 24, 30 for the six tools.
                Dispatch.InFrames(delay,item.HighlightInDock);

                delay += delayInterval;

            }

            AnimatedDisplayObject heartMonitorAnimation = background["heart_monitor"] as AnimatedDisplayObject;
            View.AddChild(heartMonitorAnimation);
            HeartMonitor = new HeartMonitor(heartMonitorAnimation,Character.Character);

            // Covers the whole screen in centre-relative coordinates, so every touch in the scene
            // comes through these handlers.
            TouchArea = AddTouchArea(View, new RectangleF(-width, -height, ScreenFit.Width, ScreenFit.Height));
            TouchArea.OnTouchDown += OnTouchDown;
            TouchArea.OnTouchMove += OnTouchMove;
            TouchArea.OnTouchUp += OnTouchUp;
            // A cancelled touch is handled as a release, so a dragged tool still gets its drop
            // handling.
            TouchArea.OnTouchCancel += OnTouchUp;

            DisplayObject backButton = graphicsEngine.LoadFromTemplate("ui.ButtonBack");
            backButton.X = 8-width;
            backButton.Y = 7-height;
            View.AddChild(backButton);
            AddButton(backButton,BackToWaitingRoom);

        }

        /// <summary>
        /// Priority order: the active tool, then any tool, then a stuck bandaid, then the
        /// character; the first that handles the touch stops the chain.
        /// </summary>
        private void OnTouchDown(TouchArea touchArea)
        {
            PointF touchPosition = touchArea.TouchPosition.Value;
            if (TouchActiveItem(touchPosition)) return;
            if (TouchItem(touchPosition)) return;
            if (TouchBandaid(touchPosition)) return;
            if (TouchCharacter(touchPosition)) return;
        }

        /// <summary>
        /// Moves and releases go only to the active tool; with none active they are ignored.
        /// </summary>
        private void OnTouchMove(TouchArea touchArea)
        {
            if (ActiveItem != null) ActiveItem.HandleTouchMove(touchArea.TouchPosition.Value);
        }

        private void OnTouchUp(TouchArea touchArea)
        {
            if (ActiveItem != null) ActiveItem.HandleTouchUp(touchArea.TouchPosition.Value);
        }

        private bool TouchActiveItem(PointF touchPosition)
        {
            if (ActiveItem != null)
            {
                if (ActiveItem.HitTest(touchPosition))
                {
                    ActiveItem.HandleTouchDown(touchPosition);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Picking up a tool while another is active ends the current action first. The "ahh" sound
        /// stops if the throat is being checked, a pop plays if the cuff is on, and the old tool is
        /// deactivated. These checks use the character's state, not which tool was active.
        /// </summary>
        private bool TouchItem(PointF touchPosition)
        {
            foreach (CheckUpItem item in Items)
            {
                if (item.HitTest(touchPosition))
                {
                    if (ActiveItem != null)
                    {
                        if (Character.State == CheckUpCharacterState.CheckingThroat)
                        {
                            audioEngine.ClearSound("checkup.ahh");
                            Character.Idle();
                        }
                        else if (Character.State == CheckUpCharacterState.CheckingBloodPressure)
                        {
                            PlayRandomSFX(new string[] { "checkup.pop1", "checkup.pop2" });
                            Character.Idle();
                        }
                        ActiveItem.Deactivate();
                    }
                    ActiveItem = item;
                    ActiveItem.HandleTouchDown(touchPosition);
                    return true;
                }
            }
            return false;
        }

        private bool TouchBandaid(PointF touchPosition)
        {
            // A bandaid under the touch point is peeled off; a pop confirms it.
            AnimatedDisplayObject item = BandaidLayer.RemoveBandaid(touchPosition,true);
            if(item != null)
            {
                PlayRandomSFX(new string[] {"checkup.pop1","checkup.pop2"});
                return true;
            }
            return false;
        }

        private bool TouchCharacter(PointF touchPosition)
        {
            // The character reacts to taps only when it allows a tap and no bandaid is stuck on
            // it.
            if (BandaidLayer.IsEmpty() && Character.CanTap() && Character.HitTest(touchPosition)) // Tap the character if there are no bandaids on the character's body.
            {
                Character.Tap();
                return true;
            }
            return false;
        }

        private void OnTouchSphygmomanometer(CheckUpItem item)
        {
            PlaySFX("checkup.pump");
        }

        private void OnPlayItemSound(CheckUpItem item,string sound)
        {
            PlaySFX(sound);
        }

        private void OnPickUpStethoscope(CheckUpItem item)
        {
            item.PickUp();
            item.Animation.BringToFront();
            HeartMonitor.Animation.BringToFront();
            // The monitor is drawn above the stethoscope, offset (37,-52) from it;
            // OnMoveStethoscope keeps the same offset while dragging.
            HeartMonitor.Animation.Position = MilliMath.Add(item.Animation.Position,new PointF(37,-52));
        }

        private void OnPickUpSphygmomanometer(CheckUpItem item)
        {
            // Lifting a cuff that is already on the arm plays a pop and returns the character to
            // idle.
            if (item.State == CheckUpItemState.Active)
            {
                PlayRandomSFX(new string[] { "checkup.pop1", "checkup.pop2" });
                Character.Idle();
            }
            item.Animation.BringToFront();
            item.PickUp();
        }

        private void OnPickUpXRayDevice(CheckUpItem item)
        {
            OnPickUpItem(item);
            // The skeleton and mask are raised after the tool, so the skeleton draws on top
            // wherever the mask sits.
            Character.SkeletonAnimation.BringToFront();
            SkeletonMask.BringToFront();
            SkeletonMask.Position = item.Animation.Position;
            PlaySFX("checkup.xray");
        }

        private void OnPickUpItem(CheckUpItem item)
        {
            item.Animation.BringToFront();
            item.PickUp();
        }

        private void OnMoveTongueDepressor(CheckUpItem item)
        {
            // Runs on every move event: over the mouth, the throat check starts, all bandaids come
            // off and "ahh" plays; anywhere else, the character idles and "ahh" stops.
            if (Character.HitTestMouth(item.HitPosition))
            {
                Character.CheckThroat();
                BandaidLayer.RemoveAllBandaids(true);
                PlaySFX("checkup.ahh");
                audioEngine.ClearSound(Character.Character.ThermometerSound);
            }
            else
            {
                Character.Idle();
                audioEngine.ClearSound("checkup.ahh");
            }
        }

        private void OnMoveStethoscope(CheckUpItem item)
        {
            // The heartbeat plays only while the stethoscope is over the chest; the monitor
            // follows the tool either way.
            if (Character.HitTestChest(item.HitPosition))
            {
                HeartMonitor.Show();
                PlaySFX(Character.Character.HeartbeatSound);
            }
            else
            {
                HeartMonitor.Hide();
                audioEngine.ClearSound(Character.Character.HeartbeatSound);
            }
            HeartMonitor.Animation.Position = MilliMath.Add(item.Animation.Position, new PointF(37, -52));
        }

        private void OnMoveXRayDevice(CheckUpItem item)
        {
            SkeletonMask.Position = item.Animation.Position;
        }

        private void OnMoveItem(CheckUpItem item)
        {
        }

        private void OnDropTongueDepressor(CheckUpItem item)
        {
            // If the throat check began fewer than 90 frames ago, the depressor stays out until
            // 120 frames after it began. Example: dropped at StateFrames 30, the callback fires 90
            // frames later. The callback checks ActiveItem and the character's state because
            // another tool may have been picked up in between.
            if (Character.State == CheckUpCharacterState.CheckingThroat && Character.StateFrames < 90)
            {
                Dispatch.InFrames(120-Character.StateFrames,() =>
                {
                    if (ActiveItem == item)
                    {
                        ActiveItem.ReturnToDock(true);
                        ActiveItem = null;
                    }
                    if (Character.State == CheckUpCharacterState.CheckingThroat)
                    {
                        Character.Idle();
                        audioEngine.ClearSound("checkup.ahh");
                    }
                });
            }
            else
            {
                Character.Idle();
                item.ReturnToDock(true);
                ActiveItem = null;
                audioEngine.ClearSound("checkup.ahh");
            }
        }

        private void OnDropThermometer(CheckUpItem item)
        {
            if (Character.HitTest(item.HitPosition))
            {
                // The thermometer is hidden while the character shows its temperature reaction. It
                // stays the active tool until the callback shows it again and bounces it into the
                // dock.
                item.Animation.Visible = false;
                Character.CheckTemperature(() =>
                {
                    if(ActiveItem == item)
                    {
                        ActiveItem = null;
                    }
                    item.Animation.Visible = true;
                    item.BounceInDock();
                    Character.Idle();
                });
                BandaidLayer.RemoveAllBandaids(true);
                PlaySFX(Character.Character.ThermometerSound);
            }
            else
            {
                item.ReturnToDock(true);
                ActiveItem = null;
            }
        }

        private void OnDropStethoscope(CheckUpItem item)
        {
            HeartMonitor.Hide();
            item.ReturnToDock(true);
            ActiveItem = null;
            audioEngine.ClearSound(Character.Character.HeartbeatSound);
        }

        private void OnDropSphygmomanometer(CheckUpItem item)
        {
            // A drop on the body or the arm straps the cuff on; it stays active, with ActiveItem
            // unchanged, until another tool is picked up or the cuff is lifted.
            if (Character.HitTest(item.HitPosition) || Character.HitTestArm(item.HitPosition))
            {
                (item as Sphygmomanometer).Activate(Character);
                Character.CheckBloodPressure();
                BandaidLayer.RemoveAllBandaids(true);
                PlaySFX("checkup.pump");
                audioEngine.ClearSound(Character.Character.ThermometerSound);
            }
            else
            {
                item.ReturnToDock(true);
                ActiveItem = null;
            }
        }

        private void OnDropBandaid(CheckUpItem item)
        {

            // The drop point, not a separate hit point, decides where the bandaid sticks.
            PointF pickUpPosition = item.Animation.Position;

            AnimatedDisplayObject shapes = item.Animation["shapes"] as AnimatedDisplayObject;

            // Add a new bandaid to the character if it is idling and the bandaid was dropped on it.
            if (Character.State == CheckUpCharacterState.Idle && BandaidLayer.HitTest(pickUpPosition))
            {
                AnimatedDisplayObject newBandaidClip = graphicsEngine.LoadFromTemplate("check_up_room.Bandaid") as AnimatedDisplayObject;
                (newBandaidClip["shapes"] as AnimatedDisplayObject).GotoAndStop(shapes.CurrentFrame);
                BandaidLayer.AddBandaid(newBandaidClip, pickUpPosition);
                PlayRandomSFX(new string[] { "checkup.bandaid1", "checkup.bandaid2" });
            }

            // Whether or not it stuck, the dock bandaid gets a fresh random shape and goes back.
            shapes.GotoAndStop(MilliMath.RandomInt(shapes.TotalFrames) + 1);
            item.BounceInDock();
            ActiveItem = null;

        }

        private void OnDropXRayDevice(CheckUpItem item)
        {
            // Parks the mask at the tool's dock spot when the X-ray tool is released.
            SkeletonMask.Position = item.DockPosition;
            item.ReturnToDock(true);
            ActiveItem = null;
            audioEngine.ClearSound("checkup.xray");
        }

        public override void Update()
        {

            base.Update();

            Character.Update();
            HeartMonitor.Update();
            BandaidLayer.Update();

            foreach (CheckUpItem item in Items)
                item.Update();

            // Whenever the character's body no longer contains a child named "bandaids", the
            // layer's display object is attached again, so stuck bandaids stay on the body.
            if (Character.Animation["body"] != null && Character.Animation["body"]["bandaids"] == null)
            {
                Character.Animation["body"].AddChild(BandaidLayer.DisplayObject);
            }

        }

        private void BackToWaitingRoom()
        {
            // Leaves for the waiting room with no minigame selected.
            App.SetScene(new WaitingRoomScene(MinigameId.None));
        }

        public bool CanGoBack()
        {
            return true;
        }

        public void GoBack()
        {
            BackToWaitingRoom();
        }

    }

}
