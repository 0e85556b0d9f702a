using UnityEngine;

public class DuplicateQuestTracker
{
	public GameSession lastSession;
	public int lastProposedIslandId;
	public DuplicateQuestTracker() {
		// -1 marks that no island has been proposed yet.
		lastProposedIslandId = -1; //To vaildify we are using id -1 for unfindable
	}
}
