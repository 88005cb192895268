// Stand-in for the FingerGestures gesture library: the gesture objects only. The host sends them
// as OnSwipe / OnTwist / OnDoubleTap messages, as the levels' recognizers would.
public class FingerGestures
{
	public enum SwipeDirection
	{
		Right, Left, Up, Down
	}
}

public enum ContinuousGesturePhase
{
	None, Started, Updated, Ended
}

public class SwipeGesture
{
	public FingerGestures.SwipeDirection Direction { get; set; }
}

public class TwistGesture
{
	public ContinuousGesturePhase Phase { get; set; }
	public float DeltaRotation { get; set; }
}

public class TapGesture
{
}
