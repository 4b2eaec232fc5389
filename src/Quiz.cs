/*
 * Runs a quiz whose questions are spread across several minigame scenes. The static quizIndex and
 * userAnswer outlive scene changes: minigames write the player's choice into userAnswer, and every
 * frame checkCorrectAnswer compares it with correctAnswer. A match increments quizIndex and calls
 * checkQuizIndex, which sets the next question text and answer and, when needed, loads another
 * scene. That scene's Quiz node then runs _Ready, which clears userAnswer and runs checkQuizIndex
 * again with the same index, this time passing slider ranges to the scene's nodes.
 */
using Godot;
using System;
using System.Collections.Generic;

public partial class Quiz : Node2D
{
	/// <summary>
	/// Static so the current question survives a scene change; each scene's Quiz node reads it when
	/// it loads.
	/// </summary>
	public static int quizIndex;
	/// <summary>
	/// Slot 0 holds the chosen answer and slot 1 the unit suffix; in the Rythm scene, RythmConfirm
	/// copies RythmBall.selectedValue into slot 0.
	/// </summary>
	public static List<Object> userAnswer; // Public so that minigames can affect it

	// To make generating the sliders easier for minigames, the user can input a custom range
	private int[] customValues;

	//Create the List with the the correctAnswer
	private List<Object> correctAnswer;

	// Called when the node enters the scene tree for the first time.
	public override void _Ready()
	{
		// Cleared on every scene load so the answer that finished the last question cannot also
		// answer the next one; "-32" matches no letter, and as a number it falls outside every
		// numeric question's tolerance.
		userAnswer = new List<Object>{"-32", "DISABLED"};
		correctAnswer = new List<Object>{"START", "DISABLED"};
		// Sets up the question for the stored quizIndex; here the current scene already matches,
		// so the slider-configuring branches run.
		checkQuizIndex();
	}

	// Called every frame. 'delta' is the elapsed time since the previous frame.
	public override void _Process(double delta)
	{
		checkCorrectAnswer();
	}

	private void checkCorrectAnswer()
	{
		// The type stored in correctAnswer[0] decides the question kind: strings are compared
		// exactly, ints are compared within a tolerance.
		if (correctAnswer[0] is string) // For every question that has a string answer
		{
			// userAnswer[0] is converted to a string, so it matches whether a minigame stored text
			// or another object.
			if ((string)correctAnswer[0] == Convert.ToString(userAnswer[0])) // Check the correct answer matches the user answer
			{
				// Runs inside _Process, so a correct answer moves the quiz on in the same frame.
				quizIndex++;
				checkQuizIndex();
			}
		}
		else if (correctAnswer[0] is int) // For every question that has a number answer
		{
			int number = (int) correctAnswer[0]; // Convert the answer into a number
			string target = Convert.ToString(correctAnswer[1]); // Convert the suffix answer into a string
			// userAnswer[0] must be something Convert.ToInt32 accepts, such as an int or a digit
			// string; the reset value "-32" parses to -32.
			int playersNumber = Convert.ToInt32(userAnswer[0]); // Convert the users answer into a number
			string playersSufx = Convert.ToString(userAnswer[1]); // Convert the users answer suffix into a string
			// A suffix of "DISABLED" means any suffix is accepted. The number must then lie
			// strictly within 15% of (number - customValues[0] + customValues[1]); for question 3
			// that is (1970 - 1930 + 80) * 0.15 = 18, so 1953 to 1987 pass.
			if (playersSufx == target || target == "DISABLED") // If the players suffix matches, or the question has no suffix
			{
				// Check if the answer is close enough within the question's slider range
				if (Math.Abs(playersNumber - number) < ((number-customValues[0] + customValues[1])*0.15))
				{
					quizIndex++;
					checkQuizIndex();
				}
			}
		}
	}

	private void changeTextQuestion(string text)
	{
		// The label is looked up as the child named "question" on every call.
		RichTextLabel textLabel = GetNode<RichTextLabel>("question");

		textLabel.Text = text;
		textLabel.BbcodeEnabled = true;
	}

	private void wrongAnswer()
	{
	}

	private void checkQuizIndex()
	{
		// resets the answers, then activates the question for the quiz index
		correctAnswer[0] = "-32";
		// Without this, a string or suffix-less question would still require the previous
		// question's suffix.
		correctAnswer[1] = "DISABLED";

		switch (quizIndex)
		{
			case 0:
				correctAnswer[0] = "START";
				break;
			case 1:
				correctAnswer[0] = "B";
				// Loads the minigame only when it is not already the current scene; the new
				// scene's Quiz node then calls this switch again from _Ready.
				if (GetTree().CurrentScene.Name != "ABCD") {
					GetTree().ChangeSceneToFile("res://Scenes/ABCD.tscn");
				}
				changeTextQuestion("1. What does OODA mean?\n\nAnswers:\n A Operate Organise Deliver Adapt\n B Observe Orient Decide Act\n C Occupy Obliterate Defend Aquire\n D Offer Overhaul Dance Applaud");
				break;
				
			case 2:
				correctAnswer[0] = "A";
				changeTextQuestion("2. How can a Morris worm spread itself very fast?\n\nAnswers:\n A  By exploiting security vulnerabilities\n B By spreading itself through Wi-Fi \n C By attaching itself to other files or programs\n D By tricking the user into thinking it’s a legitimate software");
				break;

			case 3:
				// A numeric answer with no suffix, because slot 1 stays "DISABLED".
				correctAnswer[0] = 1970;
				changeTextQuestion("3. Around what time did the internet start to take form?");
				// First pass loads Lever; the second pass, from the new scene's _Ready, takes the
				// else branch.
				if (GetTree().CurrentScene.Name != "Lever") {
					GetTree().ChangeSceneToFile("res://Scenes/Lever.tscn");
				}
				else {
				// Change values for the sliders
					this.customValues = new int[] {1930, 80};
					// The Quiz node is a sibling of Box_slider, so the range is handed over as
					// "slidervalues" metadata on its collision area.
					GetParent().GetNode<RigidBody2D>("Box_slider").GetNode<Area2D>("Collision_detection").SetMeta("slidervalues", customValues);
					// Hidden because this question has no unit suffix.
					GetNode<RichTextLabel>("value").Visible = false;
				}
				break;

			case 4:
				correctAnswer[0] = 450;
				// The player must also pick "Billion"; the tolerance is (450 - 100 + 900) * 0.15 =
				// 187.5.
				correctAnswer[1] = "Billion";
				changeTextQuestion("4. How many dollars did cybercrime cost the global economy in 2014?");
				// Set before the scene check, so it runs on both passes.
				GetNode<RichTextLabel>("value").Visible = true;
				if (GetTree().CurrentScene.Name != "Lever") {
					GetTree().ChangeSceneToFile("res://Scenes/Lever.tscn");
				}
				else {
				// Change values for the sliders
					this.customValues = new int[] {100, 900};
					GetParent().GetNode<RigidBody2D>("Box_slider").GetNode<Area2D>("Collision_detection").SetMeta("slidervalues", customValues);
				}
				break;

			case 5:
				correctAnswer[0] = "A";
				changeTextQuestion("5. What are the different layers of the web called?\n\nAnswers:\n A  Dark web, Deep web, Surface web \n B  Evil web, Ambiguous web, Good web \n C  Black web, Grey web, White web\n D Virtual web, Augmented web, Reality web");
				// The letter here comes from the area the rhythm ball last touched.
				if (GetTree().CurrentScene.Name != "Rythm") {
					GetTree().ChangeSceneToFile("res://Scenes/Rythm.tscn");
				}
				break;

			case 6:
				correctAnswer[0] = 1960;
				changeTextQuestion("6. Around what year did hackers start popping up");
				if (GetTree().CurrentScene.Name != "whackAMole") {
					GetTree().ChangeSceneToFile("res://Scenes/whackAMole.tscn");
				}
				else {
					// Tolerance is (1960 - 1880 + 10) * 0.15 = 13.5, so 1947 to 1973 pass.
					this.customValues = new int[] {1880, 10};
					GetParent().GetNode<moleGame>("Box1").SetMeta("slidervalues", customValues);
					// Both mole boxes get the same range.
					GetParent().GetNode<moleGame>("Box2").SetMeta("slidervalues", customValues);
					GetNode<RichTextLabel>("value").Visible = false;
				}
				break;

			case 7:
				correctAnswer[0] = "C";
				changeTextQuestion("7. What does the term of zombie computers mean? \n\nAnswers:\n A  computer that can infect other devices in the network (like in a zombie apocalypse) \n B  computer that was once out of commission, but has regained life thanks to the help of black magic (hacking). \n C  computer that has been hacked and can be remotely used (for nefarious purposes).\n D  computer that can not be communicated with, but is still alive");
				if (GetTree().CurrentScene.Name != "shooter") {
					GetTree().ChangeSceneToFile("res://Scenes/shooter.tscn");
				}
				break;

			case 8:
				correctAnswer[0] = "B";
				changeTextQuestion("8. Why are Bitcoins used in cyber crime circles?\n\nAnswers:\n A  Because you can use it on some gambling websites \n B  Because it allows the buyers and sellers to remain anonymous \n C  Because some popular hacking tools require an upfront Bitcoin payment\n D Because they’re the most popular form of online currency");
				if (GetTree().CurrentScene.Name != "Rythm") {
					GetTree().ChangeSceneToFile("res://Scenes/Rythm.tscn");
				}
				break;

			case 9:
				correctAnswer[0] = "D";
				changeTextQuestion("9. Why can't the government keep you safe from criminals on the internet? \n\nAnswers:\n A  The global reach of criminals, \n B  The speed at which a crime can be committed, \n C  The sheer scope at which they operate \n D  All of the above");
				if (GetTree().CurrentScene.Name != "shooter") {
					GetTree().ChangeSceneToFile("res://Scenes/shooter.tscn");
				}
				break;

			case 10:
				correctAnswer[0] = 100;
				// Tolerance is (100 - 50 + 10) * 0.15 = 9, so 92 to 108 "Million" passes.
				correctAnswer[1] = "Million";
				changeTextQuestion("10. How many more times are credit cards stolen since the early 2000s?");
				if (GetTree().CurrentScene.Name != "whackAMole") {
					GetTree().ChangeSceneToFile("res://Scenes/whackAMole.tscn");
				}
				else {
					this.customValues = new int[] {50, 10};
					GetParent().GetNode<moleGame>("Box1").SetMeta("slidervalues", customValues);
					GetParent().GetNode<moleGame>("Box2").SetMeta("slidervalues", customValues);
				}
				break;

			case 11:
				correctAnswer[0] = 15;
				// Tolerance is (15 - 5 + 25) * 0.15 = 5.25, so 10 to 20 "Billion" passes.
				correctAnswer[1] = "Billion";
				changeTextQuestion("11. How many devices were connected to the internet in 2015?");
				if (GetTree().CurrentScene.Name != "Lever") {
					GetTree().ChangeSceneToFile("res://Scenes/Lever.tscn");
				}
				else {
				// Change values for the sliders
					this.customValues = new int[] {5, 25};
					GetParent().GetNode<RigidBody2D>("Box_slider").GetNode<Area2D>("Collision_detection").SetMeta("slidervalues", customValues);
				}
				break;

			case 12:
				correctAnswer[0] = "A";
				if (GetTree().CurrentScene.Name != "ABCD") {
					GetTree().ChangeSceneToFile("res://Scenes/ABCD.tscn");
				}
				// The text is set even when the scene is about to change; the reloaded Quiz node
				// sets it again.
				changeTextQuestion("12. How can AI be used for cyber security?\n\nAnswers:\n A  By helping humans analyse large volumes of data. \n B  By acting as emotional support for both customers and employees.\n C  By generating images of what the hackers look like for easier arresting.\n D  By generating music, allowing the specialists to concentrate on work better.");
				break;

			case 13:
				correctAnswer[0] = "B";
				changeTextQuestion("13. What can be bought on the dark web? \n\nAnswers:\n A  Nuclear weapons \n B  Services to help perform cybercrime   \n C  The service of SEAL Team Six \n D  All of the above");
				if (GetTree().CurrentScene.Name != "shooter") {
					GetTree().ChangeSceneToFile("res://Scenes/shooter.tscn");
				}
				break;

			case 14:
				correctAnswer[0] = "C";
				changeTextQuestion("14. Which kind of people are more likely to be good at dealing with security breaches? \n\nAnswers:\n A  Your average Joe \n B  A gamer with lightning fast reflexes  \n C  People with military experience  \n D  Your Grandparents");
				if (GetTree().CurrentScene.Name != "shooter") {
					GetTree().ChangeSceneToFile("res://Scenes/shooter.tscn");
				}

				break;

			case 15:
				correctAnswer[0] = "D";
				changeTextQuestion("15. How can you prevent 90% of hacking attempts?\n\nAnswers:\n A  Updating software regularly \n B  Regularly changing password (into something long or hard to guess) \n C  Ensuring that your antivirus software is up to date\n D  All of the above ");
				if (GetTree().CurrentScene.Name != "Rythm") {
					GetTree().ChangeSceneToFile("res://Scenes/Rythm.tscn");
				}
				break;


			// Returns to the start scene, where the quiz waits for "START" again.
			case 16: // When the player has completed every question
				if (GetTree().CurrentScene.Name != "start") {
					GetTree().ChangeSceneToFile("res://Scenes/start.tscn");
				}
				// Then it waits for the start answer again
				correctAnswer[0] = "START";
				// and resets the quiz
				Quiz.quizIndex = 0;
				// The index is reset without running the switch again; the next "START" answer
				// increments it to 1 and reloads ABCD for question 1.
				break;
		}
	}
}
