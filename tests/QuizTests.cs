/*
 * Drives whole scenes through the stubbed engine, checking the quiz from outside. Each test starts
 * at a question number, then runs frames or places the player on a named node. It then asserts on
 * the question index, the current scene's name, label texts or the player's motion. Because the
 * game keeps its state in statics, Start resets the lever's suffix index before loading.
 */
using System;
using Godot;
using Xunit;

// The quiz keeps its state in statics, so the tests stay in one class and run one at a time
public class QuizTests
{
	// Starts the quiz at the question, as the start does
	private static SceneTree Start(int question)
	{
		// Leverbutton._Ready shows typeCycle[currentIndex], so a suffix left over from an earlier
		// test would change the starting label; SuffixMustMatch relies on one press going from
		// Thousand to Million.
		Leverbutton.currentIndex = 0;
		return Program.Start(question);
	}

	private static T Get<T>(SceneTree tree, string name) where T : class => tree.CurrentScene.GetNode<T>(name);

	private static void RunUntil(SceneTree tree, Func<bool> done)
	{
		// At most 600 frames, ten seconds at the stub's 60 a second, so a condition that never
		// holds fails the assert instead of looping forever.
		for (int i = 0; i < 600 && !done(); i++)
		{
			tree.Frame();
		}
		Assert.True(done());
	}

	// Takes the player off, then places it on the button or mole for a frame
	private static void Press(SceneTree tree, string name)
	{
		CharacterBody2d player = Get<CharacterBody2d>(tree, "player");
		player.Velocity = new Vector2();
		// At y 364 the 32-tall player's bottom sits on the floor's top at 380, and x 100 is clear
		// of every button and mole, so the next frame ends any earlier overlap and the overlap
		// with the target is raised again.
		player.Position = new Vector2(100, 364);
		tree.Frame();
		// Only X is taken from the target; y stays 364 so the player's box meets buttons lying on
		// the floor.
		player.Position = new Vector2(Get<Node2D>(tree, name).Position.X, 364);
		tree.Frame();
	}

	[Fact]
	public void RythmSubmitsTheLetterUnderTheBall()
	{
		SceneTree tree = Start(5);
		RunUntil(tree, () => RythmBall.selectedValue == "B");
		Press(tree, "RythmConfirm");
		Assert.Equal(5, Quiz.quizIndex);
		// The press bounced the player upward even though the question stayed at 5.
		Assert.True(Get<CharacterBody2d>(tree, "player").Velocity.Y < 0);

		RunUntil(tree, () => RythmBall.selectedValue == "A");
		Press(tree, "RythmConfirm");
		Assert.Equal("whackAMole", tree.CurrentScene.Name);
		Assert.Equal(6, Quiz.quizIndex);
		Assert.Equal("1880", Get<Quiz>(tree, "board").GetNode<RichTextLabel>("answer").Text);
	}

	[Fact]
	public void MolesCountUpAndConfirm()
	{
		SceneTree tree = Start(6);
		Area2D mole = Get<moleGame>(tree, "Box1").GetNode<Area2D>("HackerMole");
		RichTextLabel answer = Get<Quiz>(tree, "board").GetNode<RichTextLabel>("answer");
		RunUntil(tree, () => mole.Visible);
		Press(tree, "Box1");
		Assert.Equal("1890", answer.Text);
		Assert.False(mole.Visible);

		while (moleGame.moleAnswer < 1960)
		{
			RunUntil(tree, () => mole.Visible);
			Press(tree, "Box1");
		}
		Press(tree, "moleConfirm");
		Assert.Equal(7, Quiz.quizIndex);
		Assert.Equal("shooter", tree.CurrentScene.Name);
	}

	[Fact]
	public void SuffixMustMatch()
	{
		SceneTree tree = Start(10);
		// Fixes the shared count so that the suffix alone changes between the two confirms.
		moleGame.moleAnswer = 100;
		Press(tree, "moleConfirm");
		Assert.Equal(10, Quiz.quizIndex);

		Press(tree, "Leverbutton");
		Assert.Equal("Million", Get<Quiz>(tree, "board").GetNode<RichTextLabel>("value").Text);
		Press(tree, "moleConfirm");
		Assert.Equal(11, Quiz.quizIndex);
		Assert.Equal("Lever", tree.CurrentScene.Name);
		Assert.Equal(new[] {5, 25}, Get<RigidBody2D>(tree, "Box_slider").GetNode<Area2D>("Collision_detection").GetMeta("slidervalues"));
	}

	[Fact]
	public void NumberAnswersPassWithinTolerance()
	{
		SceneTree tree = Start(3);
		RichTextLabel value = Get<Quiz>(tree, "board").GetNode<RichTextLabel>("value");
		Assert.False(value.Visible);
		// The slider game is not part of this code; the test answers as it would
		Quiz.userAnswer[0] = 1988;
		tree.Frame();
		Assert.Equal(3, Quiz.quizIndex);
		Quiz.userAnswer[0] = 1987;
		tree.Frame();
		Assert.Equal(4, Quiz.quizIndex);
		Assert.True(value.Visible);
	}

	[Fact]
	public void LastQuestionStartsOver()
	{
		SceneTree tree = Start(15);
		Quiz.userAnswer[0] = "D";
		tree.Frame();
		Assert.Equal("start", tree.CurrentScene.Name);
		Assert.Equal(0, Quiz.quizIndex);

		Quiz.userAnswer[0] = "START";
		tree.Frame();
		Assert.Equal(1, Quiz.quizIndex);
		Assert.Equal("ABCD", tree.CurrentScene.Name);
	}

	[Fact]
	public void PlayerWalksAndJumps()
	{
		SceneTree tree = Start(0);
		CharacterBody2d player = Get<CharacterBody2d>(tree, "player");
		Input.ActionPress("ui_right");
		tree.Frame();
		Input.ActionRelease("ui_right");
		// One frame at Speed 300 moves the player 300 / 60 = 5 pixels right, to x 105.
		Assert.True(player.Position.X > 100);

		Input.ActionPress("ui_accept");
		tree.Frame();
		Input.ActionRelease("ui_accept");
		Assert.False(player.IsOnFloor());
		RunUntil(tree, player.IsOnFloor);
		// MoveAndSlide snaps the bottom back onto the floor's top at 380, leaving the centre at
		// 364.
		Assert.Equal(364, player.Position.Y, 0.1);
	}
}
