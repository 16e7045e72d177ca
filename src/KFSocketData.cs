/*
 * Keeps one lazily created shared instance holding a PromiseFightData record, which stores a room
 * id string and a friend id int. Callers get the instance with getInstance and then read or write
 * the record with its accessors.
 */
using UnityEngine;

/// <summary>
/// 约战接收数据，队长
/// </summary>
public class KFSocketData{
    private static KFSocketData kFSocketData;


    private PromiseFightData promiseFightData;

    public static KFSocketData getInstance() {
        if (kFSocketData == null) {
            kFSocketData = new KFSocketData ();
            // The nested record is created together with the instance, so getPromiseFightData
            // returns a non-null record once getInstance has run.
            kFSocketData.promiseFightData = new PromiseFightData ();
        }
        return kFSocketData;
    }

    public PromiseFightData getPromiseFightData() {
        return promiseFightData;
    }

   
    public class PromiseFightData {
        private string roomId;
        private int friendId;

        public void setRoomId(string roomId) {
            this.roomId = roomId;
        }
        public string getRoomId() {
            return roomId;
        }

        public void setFriendId(int friendId) {
            this.friendId = friendId;
        }
        public int getFriendId() {
            return friendId;
        }
    }
		
}
