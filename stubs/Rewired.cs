// Stand-in for the Rewired input plug-in: players whose axes and buttons the host sets.
using System.Collections.Generic;

namespace Rewired
{
    public static class ReInput
    {
        public static readonly PlayerHelper players = new PlayerHelper();
    }

    public class PlayerHelper
    {
        private readonly Dictionary<int, Player> all = new Dictionary<int, Player>();

        /// <summary>
        /// The same player each time for one id.
        /// </summary>
        public Player GetPlayer(int playerId)
        {
            if(!all.TryGetValue(playerId, out var player))
            {
                all[playerId] = player = new Player();
            }
            return player;
        }

        /// <summary>
        /// Forgets every player, for a new scene.
        /// </summary>
        public void Clear() => all.Clear();
    }

    public class Player
    {
        private readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private readonly HashSet<string> buttons = new HashSet<string>();

        public float GetAxis(string actionName) => axes.GetValueOrDefault(actionName);

        public bool GetButton(string actionName) => buttons.Contains(actionName);

        /// <summary>
        /// Holds an axis at a value until set again.
        /// </summary>
        public void SetAxis(string actionName, float value) => axes[actionName] = value;

        /// <summary>
        /// Holds or releases a button.
        /// </summary>
        public void SetButton(string actionName, bool held)
        {
            if(held)
            {
                buttons.Add(actionName);
            }
            else
            {
                buttons.Remove(actionName);
            }
        }
    }
}
