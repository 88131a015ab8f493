/*
 * Drives the scene with Game.Command strings and raw Input fields to check the on-screen d-pad,
 * touch swipes and the tick timing of keyboard moves and bombs. Each test starts a level through
 * Play.Level, and most clear the board with Empty, so only the player at (0,19) and the exit stay.
 * The ControlSchema preference is read when a level starts, so it must be set before Level() is
 * called.
 */
using UnityEngine;
using Xunit;

public class ControlTests : Play
{
	[Fact]
	public void DPadShowsOnItsSideMovesPlacesBombsAndHidesOnDeath()
	{
		Level();
		Empty();
		// With no ControlSchema preference stored, the d-pad is drawn on the right.
		Assert.Contains("D-pad: right", Screen);
		Do("dpad down");
		Assert.Equal(new Vector3(0, 18), PlayerCell);
		Do("dpad right", "dpad jump");
		Assert.Equal(new Vector3(1, 18), PlayerCell);
		Assert.Equal(0, Manager.BombsCount);
		// The bomb placed beside the player goes off within 1.5 s, and the d-pad disappears once
		// the player is dead.
		Do("wait 1.5");
		Assert.DoesNotContain("D-pad", Screen);

		PlayerPrefs.SetString("ControlSchema", "DPadL");
		Level();
		Assert.Contains("D-pad: left", Screen);
		PlayerPrefs.SetString("ControlSchema", "Touch");
		Level();
		// Under the Touch schema the d-pad is hidden and its commands do nothing, so the player
		// stays at the start cell.
		Assert.DoesNotContain("D-pad", Screen);
		Do("dpad down");
		Assert.Equal(new Vector3(0, 19), PlayerCell);
	}

	[Fact]
	public void SwipesMoveOnlyWhenLongAndQuickAndTwoFingersPlaceABomb()
	{
		PlayerPrefs.SetString("ControlSchema", "Touch");
		Level();
		Empty();
		Do("swipe down", "swipe right");
		Assert.Equal(new Vector3(1, 18), PlayerCell);

		// A 100-unit swipe held for 0.5 s is too slow to move the player.
		Input.touches = new[] { Game.Finger(TouchPhase.Began, 0, 0) };
		Do("wait 0.5");
		Input.touches = new[] { Game.Finger(TouchPhase.Ended, 0, -100) };
		Do("wait 0.4");
		Input.touches = new[] { Game.Finger(TouchPhase.Began, 0, 0) };
		Engine.Frame();
		// A swipe lasting one frame but only 50 units long is too short to move the player, so
		// both gestures leave it at (1,18).
		Input.touches = new[] { Game.Finger(TouchPhase.Ended, 0, -50) };
		Do("wait 0.4");
		Assert.Equal(new Vector3(1, 18), PlayerCell);

		// A two-finger touch places a bomb, which brings the bomb count to 0.
		Do("touch2");
		Assert.Equal(0, Manager.BombsCount);
	}

	[Fact]
	public void MovesWaitThreeTicksBombsFourAndExplodeAfterNine()
	{
		Level();
		Empty();
		// Dirt beside the start cell marks the blast: it must survive until the bomb goes off.
		Put(Board.dirtTile, 1, 19);
		Manager.BombsCountChange(1);
		Input.buttonDown = "Jump";
		Engine.Frame();
		int placed = Manager.tick;
		// With Jump held, the count stays at 1 on ticks placed to placed+3 and reaches 0 at tick
		// placed+4.
		while (Manager.tick < placed + 4)
		{
			Assert.Equal(1, Manager.BombsCount);
			Input.buttonDown = "Jump";
			Engine.Frame();
		}
		Assert.Equal(0, Manager.BombsCount);

		Input.buttonDown = "Vertical";
		Input.axis = -1;
		Engine.Frame();
		int moved = Manager.tick;
		// The first press moves the player to (0,18) at once; while the key is held it stays there
		// until tick moved+3, then steps to (0,17).
		while (Manager.tick < moved + 3)
		{
			Assert.Equal(new Vector3(0, 18), PlayerCell);
			Input.buttonDown = "Vertical";
			Input.axis = -1;
			Engine.Frame();
		}
		Assert.Equal(new Vector3(0, 17), PlayerCell);

		// The bomb goes off nine ticks after the press, turning the dirt cell into an Explosion.
		while (Manager.tick < placed + 9)
		{
			Assert.NotNull(Board.map[1, 19].GetComponent<Dirt>());
			Engine.Frame();
		}
		Assert.NotNull(Board.map[1, 19].GetComponent<Explosion>());
	}
}
