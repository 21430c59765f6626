/*
 * Serves as the root node that starts the app and owns whichever scene is showing. Begin registers
 * this instance, loads four character libraries and opens the intro scene. SetScene swaps scenes
 * through a fixed order of calls. CanGoBack and GoBack pass back navigation to the current scene,
 * matched by its concrete type.
 */
using Millipede.Core;
using TK421;

namespace App4.Core
{
	public class App4 : App4Node
	{
		App4Node current_scene = null;

		public override void Begin()
		{
			// Registered first so that any node's App property resolves to this instance,
			// including scenes created below.
			IoC.RegisterSingleton<App4>(this);
			
			RequireLibrary("char_loopy", "char_loopy.");
			RequireLibrary("char_boffo", "char_boffo.");
			RequireLibrary("char_dumbbell", "char_dumbbell.");
			RequireLibrary("char_madcap", "char_madcap.");

			SetScene(new IntroScene());
		}

		public void SetScene(App4Node scene)
		{
			// Any previous scene is removed before the new one is added, so at most one scene is
			// attached at a time. Passing null only clears it.
			if (current_scene != null)
			{
				Remove(current_scene, true);
				current_scene = null;
			}
			
			if (scene != null)
			{
				current_scene = scene;

				Add(current_scene);
				
				// Prepare runs before the view is attached and before Begin, because scenes load
				// libraries and audio in Prepare and then build display objects from them in
				// Begin.
				current_scene.Prepare();
				
				View.AddChild(current_scene.View);
				
				current_scene.Begin();
		
			}
		}

		public bool CanGoBack()
		{
			if (current_scene == null)
				return false;

			// The intro never allows going back. Any scene type not checked below is allowed by
			// default.
			if (current_scene is IntroScene)
				return false;
			
			if (current_scene is TitleScene)
				return (current_scene as TitleScene).CanGoBack();
			
			if (current_scene is WaitingRoomScene)
				return (current_scene as WaitingRoomScene).CanGoBack();
			
			if (current_scene is CheckUpRoomScene)
				return (current_scene as CheckUpRoomScene).CanGoBack(); 
			
			if (current_scene is MinigameScene)
				return (current_scene as MinigameScene).CanGoBack();
			
			return true;
		}

		public void GoBack()
		{
			// Only these four scene types receive a call. Any other scene leaves this method
			// without effect.
			if (current_scene is TitleScene)
				(current_scene as TitleScene).GoBack();
			else if (current_scene is WaitingRoomScene)
				(current_scene as WaitingRoomScene).GoBack();
			else if (current_scene is CheckUpRoomScene)
				(current_scene as CheckUpRoomScene).GoBack();
			else if (current_scene is MinigameScene)
				(current_scene as MinigameScene).GoBack();
		}
	}
}
