/// <summary>
/// Statistics kept by StatisticsTracker. PlayerLevel is stored as given; every Killed* value is
/// added to its kill counter.
/// </summary>
public enum StatType {
	PlayerLevel,
	KilledGoblin,
	KilledRat,
	KilledWorm,
	KilledWolf,
	KilledSpider,
	KilledScorpion,
	KilledSkeleton,
	KilledMinotaur,
	KilledGiant,
	KilledRatkin,
	KilledImp,
	KilledLizardMan,
	KilledHuman,
	KilledVampire,
	KilledCrab,
	KilledBeholder,
	KilledKerberus,
	KilledStyx,
	KilledScorn,
	KilledSylkar,
	KilledDrax,
	KilledSmok
}
