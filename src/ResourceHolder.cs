/*
 * Keeps one Resource per RESOURCE_TYPE, with AMOUNT as the count, and announces each change on the
 * resources observer channel with the type, change and new total. Saving writes each resource in
 * enum order, and loading skips guild tickets for files older than the version that added them.
 */
using System.IO;

public class ResourceHolder
{
    public enum RESOURCE_TYPE : int {GOLD, GUILD_TICKET, AMOUNT}

    private Resource[] gameResources;

    public const string RESOURCE_CHANNEL = "resources";
    public const string RESOURCE_MESSAGE_KEY = "resource";
    public const int RES_TYPE_KEY = 0;
    public const int RES_CHANGE_VALUE_KEY = 1;
    public const int RES_NEW_TOTAL_VALUE_KEY = 2;

    public ResourceHolder()
    {
	    Reset();
    }

    private void Reset()
    {
        // GetHashCode of an int-backed enum is its integer value, so this is the resource count
        // and later calls use it as the array index.
        gameResources = new Resource[ResourceHolder.RESOURCE_TYPE.AMOUNT.GetHashCode()];
        for(int i = 0; i < gameResources.Length; i++)
        {
            gameResources[i] = new Resource();
        }
    }

    public void ChangeMoneyBy(int amount)
    {
        ChangeResourceBy(ResourceHolder.RESOURCE_TYPE.GOLD, amount);
    }

    public bool HasMoney(double amount)
    {
        // Index 0 is GOLD.
        return gameResources[0].GetVal() >= amount;
    }

    public void ChangeResourceBy(ResourceHolder.RESOURCE_TYPE resource, int amount)
    {
        gameResources[resource.GetHashCode()].increase(amount);

        ObserverEngine.ObserverMessage m = new ObserverEngine.ObserverMessage(ResourceHolder.RESOURCE_MESSAGE_KEY);
        m.data[RES_TYPE_KEY] = resource;
        m.data[RES_CHANGE_VALUE_KEY] = amount;
        // The total is cut to an int, dropping fractions.
        m.data[RES_NEW_TOTAL_VALUE_KEY] = (int) gameResources[resource.GetHashCode()].GetVal();
        ObserverEngine.instance.SendGameMessage(ResourceHolder.RESOURCE_CHANNEL, m);
        
    }

    public int GetValue(ResourceHolder.RESOURCE_TYPE resource)
    {
        return (int) this.gameResources[resource.GetHashCode()].GetVal();
    }

    public void Save(BinaryWriter writer)
    {
        for(int i = 0; i < gameResources.Length; i++)
        {
	        gameResources[i].Save(writer);
        }
    }

    public void Load(BinaryReader reader, int saveVer)
    {
        for (int i = 0; i < gameResources.Length; i++)
        {
            // Gold is always read; guild tickets exist only from Profile.Version.GUILD_TICKETS on,
            // so older files leave that slot at zero.
            if (i < (int)ResourceHolder.RESOURCE_TYPE.GUILD_TICKET || saveVer >= Profile.Version.GUILD_TICKETS)
            {
                gameResources[i].Load(reader, saveVer);
            } else
            {
                gameResources[i] = new Resource();
            }
        }
    }
}
