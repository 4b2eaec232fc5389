using Godot;
using System;

public partial class RythmConfirm : Node2D
{
	// This method is programmed to be called when a body has collided with the detection area
	private void _on_body_entered(Node2D body)
	{
		CharacterBody2d player = body as CharacterBody2d;
		
		if (player != null) // Make sure it works by checking that the dtection was succesful
		{
			// Pushes the player back along the zone's facing, using rotation plus a quarter turn.
			player.push(-800, (float)(Rotation + (Math.PI/2))); // Generate a force where the detection zone is
			// Gives the quiz the letter the ball was over at the moment of contact; Quiz picks it
			// up on its next frame.
			Quiz.userAnswer[0] = RythmBall.selectedValue; // Answer to what the player thought was the correct answer
		}
	}

}
