using System.Collections.Generic;
using UnityEngine;

namespace TorriRio
{
    /// <summary>
    /// The player list: one PlayerEntry row per player, made from rowPrefab under content.
    /// </summary>
    public class PlayerListWidget : MonoBehaviour
    {
        [SerializeField]
        private PlayerEntry rowPrefab;
        [SerializeField]
        private Transform content;

        /// <summary>
        /// The local player's row, or null until it is added.
        /// </summary>
        public PlayerEntry thisPlayer;

        private readonly List<PlayerEntry> rows = new List<PlayerEntry>();
        // One map for every row, so a player's voice mute survives the list being rebuilt.
        private readonly Dictionary<string, bool> mutedMap = new Dictionary<string, bool>();

        public void Clear()
        {
            foreach (PlayerEntry row in rows)
            {
                Destroy(row.gameObject);
            }
            rows.Clear();
            thisPlayer = null;
        }

        public void OnNetwokedPlayerAdded(string id, string name)
        {
            PlayerEntry row = Instantiate(rowPrefab, content);
            row.name = name;
            row.mutedMap = mutedMap;
            row.Init(id, name);
            rows.Add(row);
            if (row.isThisPlayer)
            {
                thisPlayer = row;
            }
        }

        public int PlayerCount()
        {
            return rows.Count;
        }
    }
}
