// No PlayMaker template for an NPC is named anywhere: the name below follows the others (PMTemplates/<Name>FSMTemplate).
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using Pathfinding;
using Pathfinding.RVO;
using UnityEngine;

/// <summary>
/// Fills the town center with passers-by: every spawnInterval seconds, while fewer than maxNpcCount walk around, it
/// dresses a random Evlevo (CharacterManager.GenerateCustomEvlevo), makes it an NPC walking through RVOAgent, and
/// lets it in at exitPosition, the way it will leave again. An NPC leaving tells the generator through RemoveNPC.
/// </summary>
public class NPCGenerator : MonoBehaviour
{
    public int maxNpcCount = 5;

    public float spawnInterval = 10f;

    public Vector3 exitPosition = new Vector3(-14f, 0f, -16.5f);

    private readonly List<GameObject> npcList = new List<GameObject>();

    public void RemoveNPC(GameObject npc)
    {
        npcList.Remove(npc);
    }

    private IEnumerator Start()
    {
        // No Evlevo can be made before CharacterManager is active.
        yield return CharacterManager.WaitForActivation();
        while (enabled)
        {
            // When full, it only waits, so the count is checked again every spawnInterval.
            if (npcList.Count < maxNpcCount)
            {
                // Waits for the NPC to finish, so spawns never overlap and the count stays
                // accurate.
                yield return GenerateNPC();
            }
            yield return new WaitForSeconds(spawnInterval);
        }
    }

    private IEnumerator GenerateNPC()
    {
        GameObject npc = null;
        yield return CharacterManager.Instance.GenerateCustomEvlevo(new List<CustomizableItem>(), true, go => npc = go);
        if (npc == null)
        {
            // No object came back; the next interval tries again.
            yield break;
        }

        npc.name = "NPC";
        npc.transform.SetParent(transform, false);
        // Set after parenting, so exitPosition is a world position.
        npc.transform.position = exitPosition;
        npc.AddComponent<Seeker>();
        npc.AddComponent<RVOController>();
        npc.AddComponent<RVOAgent>();

        PlayMakerFSM fsm = npc.AddComponent<PlayMakerFSM>();
        fsm.SetFsmTemplate(Resources.Load<FsmTemplate>("PMTemplates/NPCFSMTemplate"));
        fsm.FsmName = "NPCFSM";

        NPCController controller = npc.AddComponent<NPCController>();
        // The NPC leaves by the same point it came in.
        controller.exitPosition = exitPosition;
        npcList.Add(npc);
    }
}
