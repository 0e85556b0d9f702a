/*
 * Builds and tracks quests offered from island tiles. A base Quest carries origin, target, rewards
 * and a completion flag, and subclasses add travel, multi-step and resource-delivery behaviour.
 * MultiLayerQuest walks an array of steps through currentStep, and its getters fall back to the
 * quest's own target once every step is passed. Subclasses persist by writing their extra fields
 * after the base ones in Save and reading them back after base.Load, so loading must use the same
 * subclass that saved. The static generators read the session's map, pick target islands by
 * building type and compute rewards, returning null when no suitable island exists.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using TMPro;

/// <summary>
/// Different quest types and rewards
/// </summary>
public class QuestGenerator
{ 
	/// <summary>
	/// QUEST_COMPLETED_KEY is the message key that Quest.Complete broadcasts.
	/// </summary>
	public const string
        QUEST_CHANNEL = "",
        QUEST_ACCEPTED_KEY = "QUEST_ACCEPTED",
        QUEST_COMPLETED_KEY = "QUEST_COMPLETED";

    public enum QUEST_TYPE 
    {
        NONE = 0,
        TRAVEL = 1,
        FETCH = 2,
        MULTILAYER = 3,
    }
	
	public class Quest
    {
        public int originIslandId;
        public int originIslandTile;

        public int targetIslandId;
        public int targetTileId;

        public int goldReward;
        public int ticketReward;
        public int expReward;

        public QUEST_TYPE qType = QUEST_TYPE.NONE;
        public ResourceContainer rewards;

        /// <summary>
        /// Set only by Complete and never written by Save, so a loaded quest starts as not
        /// completed.
        /// </summary>
        private bool isCompleted = false;

         /// <summary>
         /// rewards is left null; what the quest pays is carried by the gold, exp and ticket
         /// fields.
         /// </summary>
         public Quest(int _islandId, int _islandTileId, int _targetIslandId, int _targetTileId, int _goldReward, int _expReward, int _ticketReward, QUEST_TYPE _qType)
        {
            originIslandId = _islandId;
            originIslandTile = _islandTileId;

            ticketReward = _ticketReward;

            targetIslandId = _targetIslandId;
            targetTileId = _targetTileId;

            goldReward = _goldReward;
            expReward = _expReward;

            qType = _qType;
            rewards = null;

        }

        /// <summary>
        /// Parameterless form used before Load, which fills every saved field.
        /// </summary>
        public Quest()
        {
        }

        public bool wasCompleted()
        {
            return isCompleted;
        }

        public virtual string GetDescription(){ return string.Empty; }
        public virtual string GetCharName() { return string.Empty; }
        public virtual string GetCharLine() { return string.Empty; }

        public virtual string GetName() { return string.Empty; }

        /// <summary>
        /// Subclasses override the target getters, so callers should ask the quest rather than read
        /// the fields.
        /// </summary>
        public virtual int GetTargetTileId() { return targetTileId; }

        public virtual int GetTargetIslandId() { return targetIslandId; }

        public enum COMPLETION_STATUS
        {
            NONE = 0,
            COMPLETE_CURRENT_STEP = 1,
            COMPLETE_FULLY = 2,
        }

        /// <summary>
        /// A base quest finishes in one go with no requirement.
        /// </summary>
        public virtual COMPLETION_STATUS CanComplete(Profile p){ return COMPLETION_STATUS.COMPLETE_FULLY; }

        /// <summary>
        /// Overrides that call this first get the same flag change and QUEST_COMPLETED broadcast
        /// through the ObserverEngine singleton.
        /// </summary>
        public virtual void Complete(Profile p)
        {
            isCompleted = true;

            ObserverEngine.ObserverMessage mssg = new ObserverEngine.ObserverMessage(QUEST_COMPLETED_KEY);
            SingletonTemplate<ObserverEngine>.instance.SendGameMessage(string.Empty, mssg);
        }

        /// <summary>
        /// Field order here is the contract for Load and for subclasses, which append their data
        /// after qType.
        /// </summary>
        public virtual void Save(BinaryWriter writer)
        {
            writer.Write(originIslandId);
            writer.Write(originIslandTile);

            writer.Write(targetIslandId);
            writer.Write(targetTileId);

            writer.Write(goldReward);
            writer.Write(expReward);
            writer.Write(ticketReward);

            writer.Write((int)qType);
        }

        public virtual void Load(BinaryReader reader, int loadedSaveVer)
        {
            originIslandId = reader.ReadInt32();
            originIslandTile = reader.ReadInt32();

            targetIslandId = reader.ReadInt32();
            targetTileId = reader.ReadInt32();

            goldReward = reader.ReadInt32();
            expReward = reader.ReadInt32();
            
            // Saves older than GUILD_TICKETS have no ticket field, so nothing is read and a reward
            // of 1 is assumed, which keeps the stream aligned for qType.
            if (loadedSaveVer < Profile.Version.GUILD_TICKETS)
                ticketReward = 1;
            else 
                ticketReward = reader.ReadInt32();

            qType = (QUEST_TYPE)reader.ReadInt32();
            rewards = null;
        }

        public class QuestStep
        {
            public bool isComplete = false;
        }
    }

    public class TravelQuest : Quest
    {
        public TravelQuest(){}

        public TravelQuest(int _islandId, int _islandTileId, int _targetIslandId, int _targetTileId, int _goldReward, int _expReward, int _ticketReward) : base(_islandId, _islandTileId, _targetIslandId, _targetTileId, _goldReward, _expReward, _ticketReward, QUEST_TYPE.TRAVEL)
        {
            Debug.Log("Created travel quest on island:"+ targetIslandId + " targeting"+  targetTileId);
        }

        /// <summary>
        /// targetIslandId is used as an index into the current map's islands list to fill the
        /// translated text.
        /// </summary>
        public override string GetDescription()
        {
            GameMap m = Profile.getInstance().activeSession.currentMap;
            return string.Format(TranslationHandler.Translate("letter_delivery_quest_text"), m.islands[targetIslandId].name);
        }

        public override string GetName()
        {
            GameMap m = Profile.getInstance().activeSession.currentMap;
            return string.Format(TranslationHandler.Translate("letter_delivery_quest_name"), m.islands[targetIslandId].name);
        }
    }

    public class MultiLayerQuest : Quest
    {
        /// <summary>
        /// One leg of a MultiLayerQuest: a translation key, a target island and tile, a step type,
        /// and an optional speaker name and line.
        /// </summary>
        public class INTERMEDIATE_STEP
        {
            public enum STEP_TYPE
            {
                VISIT = 0,
                TAKE_PASSENGER = 1,
                PASSENGER_VISITS = 2,
                RETURN_PASSENGER = 3,
            }

            public string name;

            public int targetTile;
            public int targetIsland;

            public STEP_TYPE stepType;

            public string charName;
            public string charLine;

            public INTERMEDIATE_STEP(string _name, int _targetIsland, int _targetTile, STEP_TYPE sType, string _charName = "", string _charLine = "")
            {
                name = _name;

                targetIsland = _targetIsland;
                targetTile = _targetTile;

                stepType = sType;

                charName = _charName;
                charLine = _charLine;
            }

            /// <summary>
            /// The step type is not read here: Save writes it first, and MultiLayerQuest.Load reads
            /// it before calling this constructor, leaving the reader at the name.
            /// </summary>
            public INTERMEDIATE_STEP(BinaryReader reader, int loadedSaveVer, STEP_TYPE sType)
            {
                stepType = sType;
                name = reader.ReadString();

                targetIsland = reader.ReadInt32();
                targetTile = reader.ReadInt32();

                charName = reader.ReadString();
                charLine = reader.ReadString();
            }

            public virtual void Save(BinaryWriter writer)
            {
                writer.Write((int)stepType);
                writer.Write(name);

                writer.Write(targetIsland);
                writer.Write(targetTile);

                writer.Write(charName);
                writer.Write(charLine);
            }

            /// <summary>
            /// Returns true for every step, so MultiLayerQuest.CanComplete never gives NONE for a
            /// step in range.
            /// </summary>
            public bool canComplete(Profile p)
            {
                return true;
            }
        }

        /// <summary>
        /// Set only by the constructor and not written by Save, so a loaded quest holds the enum
        /// default, VISIT.
        /// </summary>
        public INTERMEDIATE_STEP.STEP_TYPE questStartAnimationType;

        string name;
        INTERMEDIATE_STEP[] steps;
        /// <summary>
        /// Index of the active step; a value of steps.Length or more means all steps are passed,
        /// and the getters then use the quest's own target.
        /// </summary>
        public int currentStep;

        public MultiLayerQuest(string _name, int _islandId, int _islandTileId, int _targetIslandId, int _targetTileId, int _goldReward, int _expReward, int _ticketReward, INTERMEDIATE_STEP.STEP_TYPE _questAnim, INTERMEDIATE_STEP[] _steps)
            : base(_islandId, _islandTileId, _targetIslandId, _targetTileId, _goldReward, _expReward, _ticketReward, QUEST_TYPE.MULTILAYER)
        {
            questStartAnimationType = _questAnim;
            
            name = _name;
            currentStep = 0;
            steps = _steps;
        }

        public MultiLayerQuest()
        {
        }

        /// <summary>
        /// Gives an empty speaker once the steps run out, like GetCharLine.
        /// </summary>
        public override string GetCharName()
        {
            if(currentStep < steps.Length)
                return steps[currentStep].charName;

            return string.Empty;
        }

        public override string GetCharLine()
        {
            if (currentStep < steps.Length)
                return steps[currentStep].charLine;

            return string.Empty;
        }

        public override string GetDescription()
        {
            GameMap m = Profile.getInstance().activeSession.currentMap;

            string desc = string.Empty;

            for (int i = 0; i < steps.Length; i++)
            {
                // Steps already passed are wrapped in strike-through tags; each line uses its
                // step's own island name.
                if (i < currentStep)
                    desc += "<s>" + (i + 1) + ") " + string.Format(TranslationHandler.Translate(steps[i].name), m.islands[steps[i].targetIsland].name) + "</s>\n";
                else
                    desc += (i + 1) + ") " + string.Format(TranslationHandler.Translate(steps[i].name), m.islands[steps[i].targetIsland].name) + "\n";
            }

            return desc;
        }

        /// <summary>
        /// Reads base fields first, then name, currentStep and each step, mirroring Save.
        /// </summary>
        public override void Load(BinaryReader reader, int loadedSaveVer)
        {
            base.Load(reader, loadedSaveVer);

            name = reader.ReadString();
            currentStep = reader.ReadInt32();

            int size = reader.ReadInt32();
            steps = new INTERMEDIATE_STEP[size];

            for(int i = 0; i < steps.Length; i++)
            {
                INTERMEDIATE_STEP.STEP_TYPE sType = (INTERMEDIATE_STEP.STEP_TYPE)reader.ReadInt32();
                steps[i] = new INTERMEDIATE_STEP(reader, loadedSaveVer, sType);
            }
        }

        public override void Save(BinaryWriter writer)
        {
            base.Save(writer);

            writer.Write(name);
            writer.Write(currentStep);

            writer.Write(steps.Length);

            for (int i = 0; i < steps.Length; i++)
            {
                steps[i].Save(writer);
            }
        }

        /// <summary>
        /// Returns null once all steps are passed, so callers must handle that case.
        /// </summary>
        public INTERMEDIATE_STEP GetCurrentStep()
        {
            if (currentStep < steps.Length)
                return steps[currentStep];
            else
                return null;

        }

        /// <summary>
        /// Past the last step it names a return to the quest target; otherwise it formats the step
        /// name with the step's island only when the translation contains a {0} slot.
        /// </summary>
        public string GetCurrentStepName()
        {
            if(currentStep >= steps.Length)
            {
                return string.Format(TranslationHandler.Translate("multilayer_quest_return_to"), Profile.getInstance().activeSession.currentMap.islands[targetIslandId].name);
            }

            string s = TranslationHandler.Translate(steps[currentStep].name);

            if(s.Contains("{0}"))
                return string.Format(s, Profile.getInstance().activeSession.currentMap.islands[steps[currentStep].targetIsland].name);
            else
                return s;
        }

        /// <summary>
        /// With two steps, currentStep 0 asks the step and gives COMPLETE_CURRENT_STEP, while
        /// currentStep 1 is the last step and gives COMPLETE_FULLY.
        /// </summary>
        public override COMPLETION_STATUS CanComplete(Profile p)
        {
            if (currentStep >= steps.Length - 1)
                return COMPLETION_STATUS.COMPLETE_FULLY;

            return steps[currentStep].canComplete(p) ? COMPLETION_STATUS.COMPLETE_CURRENT_STEP : COMPLETION_STATUS.NONE;
        }

        public override int GetTargetTileId()
        {
            if (currentStep >= steps.Length)
                return targetTileId;

            return steps[currentStep].targetTile;
        }

        public override int GetTargetIslandId()
        {
            if(currentStep >= steps.Length)
                return targetIslandId;

            return steps[currentStep].targetIsland;
        }

        /// <summary>
        /// The island name is inserted only when the translated name has a {0} slot; that name
        /// always uses the quest target, not the current step.
        /// </summary>
        public override string GetName()
        {
            string s = TranslationHandler.Translate(name);

            if (s.Contains("{0}"))
            {
                GameMap m = Profile.getInstance().activeSession.currentMap;
                return string.Format(s, m.islands[targetIslandId].name);
            }
            else
                return s;
        }

        /// <summary>
        /// Only advances the index; once it reaches steps.Length the getters switch to the quest's
        /// own target.
        /// </summary>
        public void CompleteStep(Profile p)
        {
            currentStep++;
        }
    }

    public class FetchQuest : Quest
    {
        public ResourceContainer requiredItems;

        public FetchQuest() { }

        public FetchQuest(int _islandId, int _islandTileId, int _targetIslandId, int _targetTileId, int _goldReward, int _expReward, int _ticketReward, ResourceContainer _requiredItems) : base(_islandId, _islandTileId, _targetIslandId, _targetTileId, _goldReward, _expReward, _ticketReward, QUEST_TYPE.FETCH)
        {
            requiredItems = _requiredItems;
            PrepRequirements();
        }

        /// <summary>
        /// After the base broadcast, spends the merged cost records from the session resources and
        /// the player ship's main container.
        /// </summary>
        public override void Complete(Profile p)
        {
            base.Complete(p);

            ResourceCostHint.Purchase(completionCosts, p.activeSession.resources, p.activeSession.getPlayerShip().mainShipContainer);
        }

        /// <summary>
        /// Derived from requiredItems and not saved; PrepRequirements rebuilds it in the
        /// constructor and after Load.
        /// </summary>
        ResourceCostHint.ResourceCostRecord[] completionCosts;

        /// <summary>
        /// For entries wood 3, wood 2 and stone 1 this yields two records, wood 5 and stone 1; null
        /// entries and amounts of zero or less are skipped.
        /// </summary>
        void PrepRequirements()
        {
            var items = requiredItems.getRawItems();

            //sum up the different entries into dictionary as there may be multiple entries with de same resource
            Dictionary<string, int> consumedResources = new Dictionary<string, int>();
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] != null && items[i].amount > 0)
                {
                    if (!consumedResources.ContainsKey(items[i].key))
                        consumedResources[items[i].key] = items[i].amount;
                    else
                        consumedResources[items[i].key] += items[i].amount;
                }
            }

            completionCosts = new ResourceCostHint.ResourceCostRecord[consumedResources.Count];

            //create requirements costs
            int index = 0;
            foreach (KeyValuePair<string, int> pair in consumedResources)
            {
                completionCosts[index++] = new ResourceCostHint.ResourceCostRecord(pair.Value, ResourceCostHint.ResourceCostRecord.resType.item, pair.Key);
            }
        }

        /// <summary>
        /// Checks the same cost records and containers that Complete passes to Purchase, taken from
        /// the profile instance.
        /// </summary>
        public override COMPLETION_STATUS CanComplete(Profile p)
        {
            if (ResourceCostHint.CanAfford(completionCosts, Profile.getInstance().activeSession.resources, Profile.getInstance().activeSession.getPlayerShip().mainShipContainer))
                return COMPLETION_STATUS.COMPLETE_FULLY;

            return COMPLETION_STATUS.NONE;
        }

        public override void Load(BinaryReader reader, int loadedSaveVer)
        {
            base.Load(reader, loadedSaveVer);

            // requiredItems follows the base fields, as Save writes it.
            requiredItems = new ResourceContainer(reader, loadedSaveVer);

            PrepRequirements();
        }

        public override void Save(BinaryWriter writer)
        {
            base.Save(writer);

            requiredItems.Save(writer);
        }

        /// <summary>
        /// Each item adds a line with a sprite tag named by its key and its amount. For wood 3 this
        /// gives a newline, the wood sprite, then x 3. The requirement text, the island name and
        /// the translated building type are passed as format arguments in that order.
        /// </summary>
        public override string GetDescription()
        {
            GameMap m = Profile.getInstance().activeSession.currentMap;

            var items = requiredItems.getRawItems();
            string reqs = string.Empty;

            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] != null && items[i].amount > 0)
                    reqs += "\n<sprite name=\"" + items[i].key + "\">x " + items[i].amount;
            }

            return string.Format(TranslationHandler.Translate("resource_delivery_quest_text"), reqs, m.islands[targetIslandId].name, TranslationHandler.Translate(m.islands[targetIslandId].tiles[targetTileId].buildingType));
        }

        public override string GetName()
        {
            GameMap m = Profile.getInstance().activeSession.currentMap;
            return string.Format(TranslationHandler.Translate("resource_delivery_quest_name"), m.islands[targetIslandId].name);
        }
    }

    public enum COMPLEXITY
    {
        BASIC = 0,
        MEDIUM = 1,
        ADVANCED = 2
    }

    /// <summary>
    /// The single VISIT step leads to the target tile. dist is the rounded straight-line distance
    /// between the islands' mapPos, so positions (0,0) and (3,4) give 5, and it is passed in the
    /// gold slot; exp is 120.
    /// </summary>
    public static Quest GenerateLetterQuest(int fromIsland, int fromTile, int targetIsland, int targetTile)
    {
        GameMap m = Profile.getInstance().activeSession.currentMap;
        int dist = (int)Mathf.Round(Vector2.Distance(m.islands[fromIsland].mapPos, m.islands[targetIsland].mapPos));

        return new MultiLayerQuest(
            "letter_delivery_quest_name",
            fromIsland,
            fromTile,
            targetIsland, 
            targetTile,
            dist,//deprecated
            120,
            1,//ticket reward,
            MultiLayerQuest.INTERMEDIATE_STEP.STEP_TYPE.VISIT,
            new MultiLayerQuest.INTERMEDIATE_STEP[] 
            { 
                new MultiLayerQuest.INTERMEDIATE_STEP(
                    "letter_delivery_quest_text",
                    targetIsland,
                    targetTile, 
                    MultiLayerQuest.INTERMEDIATE_STEP.STEP_TYPE.VISIT,
                    string.Empty, 
                    string.Empty) 
            }
        );
    }

    public static Quest GenerateTravelQuest(int fromIsland, int fromTile, GameSession session)
    {
        Quest q = null;

        GameMap m = Profile.getInstance().activeSession.currentMap;

        // The integer Range excludes 3, giving 0, 1 or 2, and 2 falls to the carrot quest; any
        // branch can return null when no island has the building.
        int id = UnityEngine.Random.Range(0, 3);

        switch (id)
        {
            case 0:
                q = GenerateHandVisitQuest(fromIsland, fromTile, session);
                break;

            case 1:
                q = GenerateStatueVisitQuest(fromIsland, fromTile, session);
                break;

            default:
                q = GenerateCarrotVisitQuest(fromIsland, fromTile, session);
                break;
        }
       

        return q;
    }

    /// <summary>
    /// The trip ends at the origin: the quest's own target is fromIsland and fromTile, and the
    /// second step returns the passenger there. Only the first island with the building is used,
    /// and its visit step targets tile 0 with a speaker.
    /// </summary>
    public static Quest GenerateCarrotVisitQuest(int fromIsland, int fromTile, GameSession session)
    {
        var islands = session.currentMap.getIslandsWithBuilding("ixnenex_carrot");
        GameMap m = session.currentMap;

        if (islands.Count > 0)
        {
            int dist = (int)Mathf.Round(Vector2.Distance(m.islands[fromIsland].mapPos, islands[0].mapPos));
            return new MultiLayerQuest(
            "carrot_visit_quest_name",
            fromIsland,
            fromTile,
            fromIsland,
            fromTile,
            dist,//deprecated
            100,
            1,//ticket reward
            MultiLayerQuest.INTERMEDIATE_STEP.STEP_TYPE.TAKE_PASSENGER,
            new MultiLayerQuest.INTERMEDIATE_STEP[]
            {
                new MultiLayerQuest.INTERMEDIATE_STEP(
                    "visit_carrot_quest_step",
                    islands[0].islandId,
                    0,
                    MultiLayerQuest.INTERMEDIATE_STEP.STEP_TYPE.VISIT,
                    "carrot",
                    "carrot_traveller_visit"),

                new MultiLayerQuest.INTERMEDIATE_STEP(
                    "multilayer_tourist_return_to",
                    m.islands[fromIsland].islandId,
                    fromTile,
                    MultiLayerQuest.INTERMEDIATE_STEP.STEP_TYPE.RETURN_PASSENGER)
            });
        }

        return null;
    }

    /// <summary>
    /// Like the carrot quest, but the visit step targets the first statue tile on that island and
    /// uses PASSENGER_VISITS with no speaker.
    /// </summary>
    public static Quest GenerateStatueVisitQuest(int fromIsland, int fromTile, GameSession session)
    {
        var islands = session.currentMap.getIslandsWithBuilding("ixnenex_hub_statue");

        if (islands.Count > 0)
        {
            GameMap m = session.currentMap;
            int dist = (int)Mathf.Round(Vector2.Distance(m.islands[fromIsland].mapPos, islands[0].mapPos));

            return new MultiLayerQuest(
            "statue_visit_quest_name",
            fromIsland,
            fromTile,
            fromIsland,
            fromTile,
            dist,//deprecated
            100,
            1,//ticket reward
            MultiLayerQuest.INTERMEDIATE_STEP.STEP_TYPE.TAKE_PASSENGER,
            new MultiLayerQuest.INTERMEDIATE_STEP[]
            {
                new MultiLayerQuest.INTERMEDIATE_STEP(
                    "statue_visit_quest_step",
                    islands[0].islandId,
                    islands[0].GetFirstTileWithType("ixnenex_hub_statue").tileId,
                    MultiLayerQuest.INTERMEDIATE_STEP.STEP_TYPE.PASSENGER_VISITS,
                    string.Empty,
                    string.Empty),

                new MultiLayerQuest.INTERMEDIATE_STEP(
                    "multilayer_tourist_return_to",
                    m.islands[fromIsland].islandId,
                    fromTile,
                    MultiLayerQuest.INTERMEDIATE_STEP.STEP_TYPE.RETURN_PASSENGER)
            });
        }

        return null;
    }

    /// <summary>
    /// Same layout as the carrot quest, visiting tile 0 of the first island with hands and no
    /// speaker.
    /// </summary>
    public static Quest GenerateHandVisitQuest(int fromIsland, int fromTile, GameSession session)
    {
        var islands = session.currentMap.getIslandsWithBuilding("ixnenex_hands");

        if (islands.Count > 0)
        {
            GameMap m = session.currentMap;
            int dist = (int)Mathf.Round(Vector2.Distance(m.islands[fromIsland].mapPos, islands[0].mapPos));
            
            return new MultiLayerQuest(
            "hand_visit_quest_name",
            fromIsland,
            fromTile,
            fromIsland,
            fromTile,
            dist,//deprecated
            100,
            1,//ticket reward
            MultiLayerQuest.INTERMEDIATE_STEP.STEP_TYPE.TAKE_PASSENGER,
            new MultiLayerQuest.INTERMEDIATE_STEP[]
            {
                new MultiLayerQuest.INTERMEDIATE_STEP(
                    "visit_hands_quest_step",
                    islands[0].islandId,
                    0,
                    MultiLayerQuest.INTERMEDIATE_STEP.STEP_TYPE.VISIT,
                    string.Empty,
                    string.Empty),

                new MultiLayerQuest.INTERMEDIATE_STEP(
                    "multilayer_tourist_return_to",
                    m.islands[fromIsland].islandId,
                    fromTile,
                    MultiLayerQuest.INTERMEDIATE_STEP.STEP_TYPE.RETURN_PASSENGER)
            });
        }

        return null;
    }

    /// <summary>
    /// Rewards start at 20 gold and 35 exp per item entry and grow with price and amount. BASIC
    /// with wood at price 5 amount 3 and stone at price 2 amount 4 gives gold 40+30+16=86, exp
    /// 70+3+4=77 and ticket 1. MEDIUM and ADVANCED set tickets to 2 and 3.
    /// </summary>
    public static Quest GenerateFetchQuest(int fromIsland, int fromTile, int targetIsland, int targetTile, COMPLEXITY complexity, ResourceContainer.StoredItem[] requiredItems)
    {
        GameMap m = Profile.getInstance().activeSession.currentMap;
        int goldReward = 20 * requiredItems.Length;
        int expReward = 35 * requiredItems.Length;
        int ticketReward = 1;

        // Capacity is twice the number of entries.
        ResourceContainer requiredItemContainer = new ResourceContainer(requiredItems.Length * 2);

        for (int i = 0; i < requiredItems.Length; i++)
        {
            ResourceLoader.Resource r = ResourceLoader.activeLoader.GetResource(requiredItems[i].key);

            switch (complexity)
            {
                case COMPLEXITY.BASIC:
                    goldReward += r.basePriceBronzeCoins * 2 * requiredItems[i].amount;
                    expReward += requiredItems[i].amount;
                    break;
                case COMPLEXITY.MEDIUM:
                    goldReward += Mathf.RoundToInt(r.basePriceBronzeCoins * 2.25f * requiredItems[i].amount);
                    expReward += requiredItems[i].amount * 2;
                    ticketReward = 2;
                    break;
                case COMPLEXITY.ADVANCED:
                    goldReward += Mathf.RoundToInt(r.basePriceBronzeCoins * 2.5f * requiredItems[i].amount);
                    expReward += requiredItems[i].amount * 3;
                    ticketReward = 3;
                    break;
            }
            requiredItemContainer.Add(requiredItems[i].key, requiredItems[i].amount, ResourceLoader.GetMaxStackSize(requiredItems[i].key));
        }

        return new FetchQuest(fromIsland, fromTile, targetIsland, targetTile, goldReward, expReward, ticketReward, requiredItemContainer);
    }
}
