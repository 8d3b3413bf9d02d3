using UnityEngine;
using System.Collections.Generic;

// One room of the generated map.
public class RoomState
{
    public int index; // Order of generation; room 0 is the first.
    public int distance; // Doors between this room and room 0.
    public RoomState[] neighbours = new RoomState[4]; // Room behind each door, null where none leads.
}

public class RoomGenerator : MonoBehaviour
{
    public int roomCount;
    public GameObject[] doors; // door0..door3; door i and door (i + 2) % 4 face each other.

    public RoomState rs; // Current room.

    void Start()
    {
        // Grow the map from room 0: each new room hangs on a free door of a random room made before.
        List<RoomState> rooms = new List<RoomState>();
        rooms.Add(new RoomState());

        while (rooms.Count < roomCount)
        {
            RoomState from = rooms[Random.Range(0, rooms.Count)];
            int door = Random.Range(0, from.neighbours.Length);

            if (from.neighbours[door] == null)
            {
                RoomState room = new RoomState();
                room.index = rooms.Count;
                room.distance = from.distance + 1;

                // The player comes out at the mirrored door, so that door leads back.
                from.neighbours[door] = room;
                room.neighbours[(door + 2) % 4] = from;
                rooms.Add(room);
            }
        }

        rs = rooms[0];
        EnterRoom();
    }

    // Called from PlayerMovement.cs with the number of the door walked into.
    public void ChangeRoom(int door)
    {
        int oldIndex = rs.index;
        rs = rs.neighbours[door];
        EnterRoom();

        GetComponent<ItemMap>().ChangeRoom(oldIndex);
    }

    void EnterRoom()
    {
        // Show only the doors that lead somewhere.
        for (int i = 0; i < doors.Length; i++)
        {
            doors[i].SetActive(rs.neighbours[i] != null);
        }

        // Clears the last room's enemies and drops; rooms further from room 0 get more enemies.
        GetComponent<EnemySpawner>().Spawn(rs.distance);
    }
}
