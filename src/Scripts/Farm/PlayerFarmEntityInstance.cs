/*
 * Keeps track of the farm entity instances a player owns, matched by instance name, each with a
 * state string. The nested Collection is saved and loaded through JsonSupport under a default
 * path. Its add method refuses a null instance or a name that is already present. The link back to
 * the FarmEntityInstance is set only by the constructor that takes one and is not serialized, so
 * records loaded from disk start with it null.
 */
using FluxCore;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

public class PlayerFarmEntityInstance
{
	[XmlRoot("PlayerFarmEntityInstanceCollection")]
	public class Collection
	{
        [XmlArray("PlayerFarmEntityInstances")]
        [XmlArrayItem("PlayerFarmEntityInstance")]
        public List<PlayerFarmEntityInstance> playerFarmEntityInstanceList = new List<PlayerFarmEntityInstance>();

        public void saveToXml(string path = "XML/PlayerFarmEntityInstanceCollection")
        {
            JsonSupport.Save(path, this, true);
        }

        public static Collection loadFromXml(string path = "XML/PlayerFarmEntityInstanceCollection")
        {
            return JsonSupport.LoadFromPersistent<Collection>(path, true, null);
        }
        
        /// <summary>
        /// Returns the new record, or logs an error and returns null when the instance is null or
        /// its name is already in the list.
        /// </summary>
        public PlayerFarmEntityInstance add(FarmEntityInstance fei)
        {
            if(fei == null)
            {
                SingletonComponent<LogManager>.Instance.logError("Given FarmEntiyInstance is null");
                return null;
            }
            
            if(contains(fei))
            {
                SingletonComponent<LogManager>.Instance.logError("Player already has FarmEntityInstance: " + fei.name);
                return null;
            }

            PlayerFarmEntityInstance toReturn = new PlayerFarmEntityInstance(fei);
            playerFarmEntityInstanceList.Add(toReturn);

            return toReturn;
        }        

        /// <summary>
        /// Matching is by name only, so two instances with the same name count as one entry; fei
        /// must not be null here.
        /// </summary>
        public bool contains(FarmEntityInstance fei)
        {
            return contains(fei.name);
        }
        
        public bool contains(string farmEntityInstanceName)
        {
            return (get(farmEntityInstanceName) != null);
        }

        public PlayerFarmEntityInstance get(FarmEntityInstance fei)
        {
            return get(fei.name);
        }

        /// <summary>
        /// Linear search that returns the first record with this name, or null.
        /// </summary>
        public PlayerFarmEntityInstance get(string farmEntityInstanceName)
        {
            return playerFarmEntityInstanceList.Find((PlayerFarmEntityInstance pfei) => { return pfei.farmEntityInstanceName == farmEntityInstanceName; });
        }
	}

	[XmlElement("FarmEntityInstanceName")]
    public string farmEntityInstanceName;

	[XmlElement("State")]
	public string state;

    [XmlIgnore]
    private FarmEntityInstance farmEntityInstance;

	public PlayerFarmEntityInstance()
    {
	}

	public PlayerFarmEntityInstance(FarmEntityInstance fei)
    {
		farmEntityInstanceName = fei.name;
		// The starting state comes from the entity's base when that base provides a default state;
		// otherwise it is "0".
		state = ((fei.FarmEntityBase is ICanProvideDefaultState) ? (fei.FarmEntityBase as ICanProvideDefaultState).DefaultState : "0");
        FarmEntityInstance = fei;
	}

    [XmlIgnore]
    public FarmEntityInstance FarmEntityInstance
    {
        get
        {
            return farmEntityInstance;
        }
        set
        {
            farmEntityInstance = value;
        }
    }
}
