/*
 * Saves the active character configuration as an Npc XML file under "XML/", named after the text
 * the user enters.
 */
using com.calnero.xml;

public sealed class CharacterCheat : CheatEntityBase
{
    public CharacterCheat() : base("Character"){}

    protected override void BuildCheatActions()
    {
        cheatActions["Save"] = new CheatAction((v) =>
        {
            var conf = ManagerBase<CharacterManager>.Instance.GetCurrentActiveConfig();
            var npc = new Npc();
            // Only parts whose names start with one of the three prefixes are kept. The skin part
            // is then added last, whatever its name.
            foreach (var part in conf.partList)
            {
                var partName = part.PartName;
                if (partName.StartsWith("evlevo_bodypart") || partName.StartsWith("evlevo_dress") ||
                    partName.StartsWith("evlevo_customset"))
                {
                    npc.CustomizableItems.Add(partName);
                }
            }
            npc.CustomizableItems.Add(conf.skinCharPart.PartName);
            XmlSupport.Save("XML/" + v, npc);
        }, UIInput.Validation.Alphanumeric, "NPC_Neco");
    }
}
