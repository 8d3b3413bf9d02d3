using UnityEngine;

public class ItemMap : MonoBehaviour 
{

    public GameObject[] specialItems;   // Special items placed in rooms.
    private int[] specialRoomIndices;   // Room indices of the above items.

    private RoomGenerator rg;
    void Start()
    {

        rg = GetComponent<RoomGenerator>();

        // All entries start at 0, which lies below the drawn range 2..roomCount/10, so zeros never
        // count as taken.
        specialRoomIndices = new int[specialItems.Length];

        // Fill the indices list with random values to link item prefabs to random room indexes.
        for (int i = 0; i < specialItems.Length; i++)
        {
            while(true)
            {
                // If generated index is already used, select new one.
                int ignoreCount = 0;

                // Upper bound is exclusive, so roomCount/10 must exceed 2 plus the item count,
                // e.g. roomCount 60 gives rooms 2–5 for at most 4 items; otherwise this loop never
                // ends.
                int value = Random.Range(2, rg.roomCount / 10);

                for (int j = 0; j < specialRoomIndices.Length; j++)
                {
                    if (specialRoomIndices[j] == value)
                        ignoreCount++;
                }

                if(ignoreCount == 0)
                {
                    specialRoomIndices[i] = value;
                    break;
                }
                    
            }
            // The prefab slot is replaced by its scene instance, so later code toggles the
            // instance.
            specialItems[i] = Instantiate(specialItems[i]);
            specialItems[i].SetActive(false); // Initially disable item.
        }
    }

    public void ChangeRoom(int oldIndex)
    {

        // When room is changed, if there is a special item in that specific room. Show it.
        // If player left room, wipe it.
        for (int i = 0; i < specialRoomIndices.Length; i++)
        {
            // Items already picked up are destroyed and compare equal to null, so they are
            // skipped.
            if(specialItems[i] != null)
            {
                if (specialRoomIndices[i] == oldIndex)
                    specialItems[i].SetActive(false);
                else if (specialRoomIndices[i] == rg.rs.index)
                    specialItems[i].SetActive(true);
            }
        }

    }

}
