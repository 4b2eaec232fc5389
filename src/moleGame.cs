/*
 * Hides the mole, shows it when the jump timer fires, and hides it when the appear timer fires.
 * Each hit adds a step to a static answer shown on the board label, and ConfirmMoleAnswer copies
 * it into Quiz.userAnswer.
 */
using Godot;

public partial class moleGame : Node2D
{
	private Area2D mole;
	private StaticBody2D quizBoard;
	private CollisionShape2D moleForm;
	private Timer timer;
	private float[] times;
	private int random;
	private Timer appearTimer;
	public static int moleAnswer;
	private RichTextLabel label;
	private int[] sliderValues;
	public override void _Ready()
	{
		label = GetParent<Node2D>().GetNode<Quiz>("board").GetNode<RichTextLabel>("answer");
		mole = GetNode<Area2D>("HackerMole");
		moleForm = mole.GetNode<CollisionShape2D>("CollisionShape2D");
		timer = mole.GetNode<Timer>("jumpTime");
		appearTimer = mole.GetNode<Timer>("appearTime");
		mole.BodyEntered += OnBodyEntered;
		timer.Timeout += OnTimerTimeout;
		appearTimer.Timeout += OnAppearTimeout;
		times = (float[]) timer.GetMeta("jumpTimes");
		sliderValues = (int[]) GetMeta("slidervalues");
		moleAnswer = sliderValues[0];
		label.Text = moleAnswer.ToString();
		// RandRange is inclusive, so this indexes 0 to 3 and needs at least four jumpTimes
		// entries.
		timer.Start(times[GD.RandRange(0,3)]);
		moleDissapear();
	}

	public override void _Process(double delta)
	{
    }

    private void OnTimerTimeout()
    {
        timer.Stop();
        moleAppear();
    }
    private void OnAppearTimeout()
    {
        appearTimer.Stop();
        moleDissapear();
    }

    private void moleDissapear()
	{
        // A non-positive argument makes Godot restart the timer with its configured WaitTime.
        timer.Start(-1);
        mole.Visible = false;
        // Deferred because this can run inside a physics body-entered callback, where collision
        // shapes can't be changed directly.
        moleForm.CallDeferred("set_disabled", true);

    }

	private void moleAppear()
	{
		appearTimer.Start(times[GD.RandRange(0, times.Length - 1)]);
        mole.Visible = true;
        moleForm.Disabled = false;

    }

	private void OnBodyEntered(Node2D body)
	{
		if (body is CharacterBody2D)
		{
			// A hit ends the show; else its timer would hide the mole again and restart the jump countdown
			appearTimer.Stop();
			moleDissapear();
			// With slidervalues [5, 2], the answer starts at 5 and each hit raises it by 2, to 7
			// and then 9.
			moleAnswer += sliderValues[1];
			label.Text = moleAnswer.ToString();
            label.BbcodeEnabled = true;
			
        }
    }

	public void ConfirmMoleAnswer()
	{
		// Both are static, so the quiz reads the mole's value and the lever's current type without
		// a node reference.
		Quiz.userAnswer[0] = moleAnswer;

        Quiz.userAnswer[1] = Leverbutton.typeCycle[Leverbutton.currentIndex];
    }
}
