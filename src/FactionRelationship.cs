/*
 * Keeps the player's standing with each faction, keyed by faction key, and reads and writes it in
 * a binary save stream. Load reads a count and then builds each Faction, which reads its own
 * fields followed by its list of tiers. After that, Load adds any faction that older save versions
 * did not contain. Write emits the same layout in the same order, so Load, Write and the Faction
 * reader and writer must change together. IncreaseReputation adds points toward the current tier;
 * when the tier's requirement is met, it moves to the next level and resets the score to zero.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class FactionRelationship
{

    /// <summary>
    /// Keyed by each faction's key. Dictionary.Add in Load throws if a key is already present.
    /// </summary>
    public Dictionary<string, Faction> availableFactions;

    public FactionRelationship()
    {
        availableFactions = new Dictionary<string, Faction>();
    }

    /// <summary>
    /// Reads the count written by Write and then that many factions. Because it uses Add, it
    /// expects a freshly constructed instance with an empty dictionary.
    /// </summary>
    public void Load(BinaryReader reader, int saveVer)
    {
        int availableFactionsCount = reader.ReadInt32();

        for (int a = 0; a < availableFactionsCount; a++)
        {
            Faction fact = new Faction(reader, saveVer);
            availableFactions.Add(fact.key, fact);
        }

        // Saves older than COMMON_GUILD_FACTION have no trade guild entry. A new one is created at
        // level 0 with score 0 and three ranks, at 358, 600 and 1000 points.
        if (saveVer < Profile.Version.COMMON_GUILD_FACTION)
        {
            string factName = string.Format(TranslationHandler.Translate("guild_faction_name"));
            string factKey = "ixnenex_tradeguild";
            availableFactions.Add(factKey,
                new Faction(factKey, factName, new List<Faction.RelationshipLevel>() {
                new Faction.RelationshipLevel("trade_guild_rank_apprentice", "trade_guild_rank_apprentice_desc", 358),
                new Faction.RelationshipLevel("trade_guild_rank_journeyman", "trade_guild_rank_journeyman_desc", 600),
                new Faction.RelationshipLevel("trade_guild_rank_master", "trade_guild_rank_master_desc", 1000)
                }));
        }

        // Saves before version 6 get the shipwright faction added with two ranks, each needing 120
        // points.
        if (saveVer < 6)
        {
            availableFactions.Add("ixnenex_shipshop",
                new Faction("ixnenex_shipshop", TranslationHandler.Translate("ship_faction_name"), new List<Faction.RelationshipLevel>() {
                    new Faction.RelationshipLevel("shipwright_rank_0", "shipwright_rank_0_desc", 120),
                    new Faction.RelationshipLevel("shipwright_rank_1", "shipwright_rank_1_desc", 120),
                }));
        }
    }

    /// <summary>
    /// Writes the count and then each faction in dictionary enumeration order. Load re-adds
    /// factions by their key, so this order does not affect lookups.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
        writer.Write(availableFactions.Count);
        foreach (KeyValuePair<string, Faction> factionValue in availableFactions)
        {
            factionValue.Value.Write(writer);
        }
    }

    public class Faction
    {
        public string key;
        public string factionName;
        public int relationshipScore;
        public int relationshipLevel;
        public List<RelationshipLevel> relationshipTiers;

        public Faction(string _key, string _name, List<RelationshipLevel> possibleLevels)
        {
            key = _key;
            factionName = _name;
            relationshipScore = 0;
            relationshipLevel = 0;
            relationshipTiers = possibleLevels;
        }

        /// <summary>
        /// Fields are read in the order key, name, level, score, tier count, tiers. Level comes
        /// before score, matching Write.
        /// </summary>
        public Faction(BinaryReader reader, int saveVer)
        {
            key = reader.ReadString();
            factionName = reader.ReadString();
            relationshipLevel = reader.ReadInt32();
            relationshipScore = reader.ReadInt32();

            relationshipTiers = new List<RelationshipLevel>();
            int levelCount = reader.ReadInt32();
            for (int a = 0; a < levelCount; a++)
            {
                relationshipTiers.Add(new RelationshipLevel(reader, saveVer));
            }
            // A trade guild saved before version 6 with fewer than three tiers gets the master
            // rank appended. This brings it to the same three-tier layout that
            // FactionRelationship.Load creates.
            if(saveVer < 6 && key == "ixnenex_tradeguild" && relationshipTiers.Count < 3)
            {
                relationshipTiers.Add(new RelationshipLevel("trade_guild_rank_master", "trade_guild_rank_master_desc", 1000));
            }
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(key);
            writer.Write(factionName);
            writer.Write(relationshipLevel);
            writer.Write(relationshipScore);
            writer.Write(relationshipTiers.Count);
            for (int a = 0; a < relationshipTiers.Count; a++)
            {
                relationshipTiers[a].Write(writer);
            }
        }

        /// <summary>
        /// Once relationshipLevel reaches the tier count, the method returns amount 0 and changes
        /// nothing. Otherwise it adds the reward, and at most one level is gained per call. For
        /// example, with tiers 358/600/1000, level 0, score 300 and reward 100: the score becomes
        /// 400, which is at least 358. So scoreAfter is 358, reachedNewRep is true, the level
        /// becomes 1 and the score resets to 0. The extra 42 points are not carried over. A
        /// negative reward lowers the score but never the level.
        /// </summary>
        public ReputationIncreaseResult IncreaseReputation(int repReward)
        {
            ReputationIncreaseResult result = new ReputationIncreaseResult();
            result.amount = 0;
            result.reachedNewRep = false;
            if (relationshipTiers.Count <= relationshipLevel)
            {
                return result;
            }
            result.scoreBefore = relationshipScore;
            relationshipScore += repReward;
            result.amount = repReward;
            // This is the tier being worked toward before any level-up, so when reachedNewRep is
            // true it is the tier just reached.
            result.repLevel = relationshipTiers[relationshipLevel];
            if (relationshipScore >= relationshipTiers[relationshipLevel].pointRequirement)
            {
                result.scoreAfter = relationshipTiers[relationshipLevel].pointRequirement;
                result.reachedNewRep = true;
                relationshipLevel++;
                relationshipScore = 0;
            } else
            {
                result.scoreAfter = relationshipScore;
            }
            return result;
        }

        /// <summary>
        /// pointRequirement counts points within this tier alone, since the score resets to 0 on
        /// each level-up; it is not a running total.
        /// </summary>
        public struct RelationshipLevel
        {
            public string relationshipLevelNameKey;
            public string relationshipDescriptionKey;
            public int pointRequirement;

            public RelationshipLevel(string _relationshipLevelNameKey, string _relationshipDescriptionKey, int _pointRequirement)
            {
                relationshipLevelNameKey = _relationshipLevelNameKey;
                relationshipDescriptionKey = _relationshipDescriptionKey;
                pointRequirement = _pointRequirement;
            }

            public RelationshipLevel(BinaryReader reader, int saveVer)
            {
                relationshipLevelNameKey = reader.ReadString();
                relationshipDescriptionKey = reader.ReadString();
                pointRequirement = reader.ReadInt32();
            }

            public void Write(BinaryWriter writer)
            {
                writer.Write(relationshipLevelNameKey);
                writer.Write(relationshipDescriptionKey);
                writer.Write(pointRequirement);
            }

        }

        /// <summary>
        /// scoreAfter is capped at the tier's requirement when a level is reached, so a UI can fill
        /// a bar from scoreBefore to scoreAfter out of repLevel.pointRequirement.
        /// </summary>
        public struct ReputationIncreaseResult
        {
            public int amount;
            public int scoreBefore;
            public int scoreAfter;
            public bool reachedNewRep;
            public RelationshipLevel repLevel;
        }
    }

}
