/// <summary>
/// Orders the thirteen tutorial steps; the manager moves between them by adding or subtracting one.
/// </summary>
internal enum TutorialStep {
	Intro,
	SwipeFire,
	WeGatherFire,
	FlameCounterIncreases,
	GatherUnreachableFire,
	IfFireReaches0,
	WeHuntBears,
	BearsHuntUs,
	ZeroHeartsDies,
	CollectAcorns,
	CollectSpears,
	PreExit,
	Exit
}
