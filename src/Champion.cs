/*
 * Models a fighter as integer base stats plus a Job whose bonuses are added each time a stat is
 * read. Instances come from JSON in network or saved form, from the manual constructor, or from
 * GenerateChampion, which rolls stats, a name and a job from one Random. ToSavedData writes the
 * keys the JSON constructor reads. The manual constructor leaves CurrentJob unset, so stat getters
 * need a job assigned first, as GenerateChampion does.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

public class Champion {

    // Life
    public Job CurrentJob;
    private int baseStrength, baseMagic, baseHp;
    private float baseSpeed;
    public Guid Id;
    /// <summary>
    /// Incremented by every GenerateChampion call made without a Random, so calls within the same
    /// millisecond still get different seeds.
    /// </summary>
    public static int randomSeed = 0; // To diminish clock effect in random repetition, might not be worth

    private static List<string> NAMES = new List<string>() { "Spartacus", "Flamma", "Crixus", "Carpophorus",
        "Marcus", "Spiculus", "Priscus", "Verus", "Tetraites", "Angus", "Amias", "Ambrose", "Aloysius", "Marin",
        "Manolo", "Vionnet", "Pelli", "Currier", "Zion", "Zelah", "Ariel", "Ansel", "Hank", "Thurman", "Warrick",
        "Pascoe", "Triston", "Reynard", "Leith", "Sephare", "Gaunlaya", "Maysant", "Peronell", "Godiva", "Lyneue",
        "Emeloth", "Marion", "Hildegard", "Mawd", "Grissall", "Paul", "Linnet", "Tiernan", "Vadim", "Sage",
        "Casimir", "Damon", "Kadir", "Percy", "Derek", "Audric", "Dacian", "Frey", "Idris", "Keir", "Viggo", "Lucius",
        "Bennett", "Sven", "Frederick", "Osric", "Conrad", "Klaus", "Nicklaus", "Alastair", "Theon", "Dante", "Leif", "Henrik",
        "Odin", "Klaes", "Coll", "Lazarus", "Eden", "Crulannan", "Belros", "Udokas", "Shaian", "Thoben ", "Adokas",
        "Jamgretor", "Ricorin", "Elmorn", "Elaver ", "Norfire", "Thogretor", "Xanward", "Beldak", "Adoward", "Norhorn",
        "Udoven", "Walaver ", "Tholamin", "Ricdak", "Adoeak", "James", "John", "Dave", "Auler", "Aihao", "Brauer"
    };

    private static List<string> SURNAMES = new List<string>() { "Attilius", "Sapphiredge", "Foechuckle", "the Weaver",
        "Dragonslayer", "Wolfswift", "Orcslayer", "Silvershaper", "Forgedawn", "Wisdomancer", "Gladomain", "Onyxarm", "Loyalar",
        "the Glory", "Lightbringer", "the Strong", "the Defender", "Silentall", "Skyfall", "the Spartan", "the Gladiator",
        "the Chief", "the Specialist", "the Guard", "Petter", "the Killer", "the Mountain", "the Gentle", "the Gallant", "Fearless",
        "Smith", "the Brilliant", "the Powerful", "the Silent", "the Brave", "the Illustrious", "the Mason", "Monson",
        "Hurwit", "Stronghorn", "Chaoslance", "Tearmask", "Ghost", "Victorious", "the Giant", "the Demon", "Glorygem", "Dragonskin",
        "Loremaster", "Shieldhead", "Hawklight", "the Rogue", "Heroesblood", "Destinaxe", "Ranger", "Gladdenstone", "Chorster",
        "Dawntracker", "Lackey", "the Scribe", "Darkskin", "Darkshadow", "Hardstone", "Runehouse", "Woodsheart", "Goblinsfoe",
        "Stalkingwolf", "Silverkin", "Swordsteel", "Carter", "Hawklight", "the King", "Chandler", "Fletcher", "Darkeyes",
        "Goldbludgeon", "Shipsail", "Dagarkin", "Mineshadow", "Beestinger", "Bearcharger", "Arcanegrin", "Dewshining", "Bravius",
        "Waveharp", "Lorearthen", "Tigersoul", "Joysword", "the Hero", "Heavyhand", "Rousseau", "Mines", "Lock", "the Eternal",
        "the Stone", "the Invincible", "Darksoul", "Bluebood", "the Nimble", "the Suspicious", "the Bastard"
    };

	/// <summary>
	/// The setter stores the truncated base value and the getter adds the job bonus: setting 4.7
	/// with a StrengthBonus of 2 reads back 6.
	/// </summary>
	public float Strength { get { return baseStrength + CurrentJob.StrengthBonus; } set { baseStrength = (int) value; } }
	public float Magic { get { return baseMagic + CurrentJob.MagicBonus; } set { baseMagic = (int) value; } }
	public int Hp { get { return baseHp + CurrentJob.HpBonus; } set { baseHp = value; } }
	public float Speed { get { return baseSpeed + CurrentJob.SpeedBonus; } set { baseSpeed = value; } }
	public string Name { get; set; }
	public Position PreferredPosition {get; set;}

    // Creation from a JSONNode
    public Champion(JSONNode champion, bool fromNetwork) {
        // The flag picks which Job parser reads the nested object; both receive this champion.
        if (fromNetwork == true) {
            CurrentJob = Job.FromNetwork(champion["currentJob"].AsObject, this);
        } else {
            CurrentJob = Job.FromSavedData(champion["currentJob"].AsObject, this);
        }
        baseStrength = champion["baseStrength"].AsInt;
        baseMagic = champion["baseMagic"].AsInt;
        baseHp = champion["baseHp"].AsInt;
        baseSpeed = champion["baseSpeed"].AsFloat;
        Name = champion["name"];
        // Read from the "position" text that ToSavedData writes with PreferredPosition.ToString().
        PreferredPosition = new Position(champion["position"]);
        // Guid parsing throws if "id" is not GUID text such as Id.ToString() produces.
        Id = new Guid(champion["id"]);
    }

    // Manual creation
    public Champion(string nome, int strength, int magic, Random random) {
        // A fresh Id each time; CurrentJob and PreferredPosition stay unset, and the setters below
        // write base fields only.
        Id = Guid.NewGuid();
        // Speed is 4.8..5.2.
        Speed = 5 + (((float) random.NextDouble() * 0.4f) - 0.2f);
        Hp = 50;
        Name = nome;
        Strength = strength;
        Magic = magic;
    }

    // Converte entidade em dado SALVÁVEL
    public JSONNode ToSavedData() {
        // Base fields are saved rather than Strength or Magic, so reloading does not add the job
        // bonus twice.
        JSONClass obj = new JSONClass();
        obj["currentJob"] = CurrentJob.ToSavedData();
        obj["baseStrength"].AsInt = baseStrength;
        obj["baseMagic"].AsInt = baseMagic;
        obj["baseHp"].AsInt = baseHp;
        obj["baseSpeed"].AsFloat = baseSpeed;
        obj["name"] = Name;
        obj["position"] = PreferredPosition.ToString();
        obj["id"] = Id.ToString();
        return obj;
    }

    // Gerador
    public static Champion GenerateChampion(Random random = null, bool useAdvancedJobs = false) {
        if (random == null) {
            // Seed is the clock millisecond (0..999) plus the incremented counter: two calls at
            // millisecond 500 with the counter at 0 get seeds 501 and 502.
            random = new Random(DateTime.Now.Millisecond + (randomSeed = randomSeed + 1));
        }

        // Next(3, 6) gives 3, 4 or 5 for each stat.
        int strength = random.Next(3, 6);
        int magic = random.Next(3, 6);
        // Draws come in a fixed order: strength, magic, the two name picks, speed in the
        // constructor, then job index and experience. Reordering them changes the champion a given
        // seed yields, including the daily bounty.
        Champion c = new Champion(GenerateName(random), strength, magic, random);
        List<Job> jobs = Job.AvailableJobList(c);

        // Choose random among base jobs and announced ones
        List<Job> chosenList = new List<Job>();
        foreach (Job j in jobs) {
            // With useAdvancedJobs every listed job qualifies, otherwise only those available from
            // the beginning; if none qualify, indexing the empty list throws.
            if (useAdvancedJobs || j.AvailableInBeginning) {
                chosenList.Add(j);
            }
        }

        // hotfix failsafe to avoid numbers outside of list range
        c.CurrentJob = chosenList[random.Next(0,chosenList.Count)];
		// Adds a random 0..ExperienceForNextLevel()-1 experience; a zero threshold adds 0.
		c.CurrentJob.Experience += random.Next(0, c.CurrentJob.ExperienceForNextLevel());
        return c;
    }

    /// <summary>
    /// Has no effect; the level argument is ignored.
    /// </summary>
    public void OnJobLevelUp(int level) {
        // Nothing to do anymore
    }
    
    // Gerador de nome
    public static string GenerateName(Random random = null) {
        // Without a Random a new unseeded one is made; with one, exactly two values are drawn from
        // it.
        if (random == null) random = new Random();
        // First name and surname are picked independently by uniform index and joined by one
        // space.
        return NAMES[random.Next(0, NAMES.Count)] + 
            " " + SURNAMES[random.Next(0, SURNAMES.Count)];
    }

}
