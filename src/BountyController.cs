/*
 * Chooses one wanted champion and its reward from a Random seeded by the UTC day of the year, so
 * both repeat across constructions on the same day.
 */
using System;

public class BountyController {
	public Champion Wanted;
	public int Reward;
	private Random seed;
	
	public BountyController() {
		Random seedDate = new Random(DateTime.UtcNow.DayOfYear + "SALT_for_bountycontrollerrr!!1um".GetHashCode());
		Wanted = Champion.GenerateChampion(seedDate, true);
        switch (Wanted.CurrentJob.UntranslatedJobName) {
            case "Brawler":
            case "Wizard":
            case "Knight":
                // Next(-10, 11) yields -10..10, so these jobs pay 40..60 and Thief pays 50..70.
                Reward = 50 + seedDate.Next(-10, 11);
                break;
            case "Thief":
                Reward = 60 + seedDate.Next(-10, 11);
                break;
            default:
                throw new NotImplementedException("Job not implemented for bounty value: " + Wanted.CurrentJob.UntranslatedJobName);
        }
	}
}
