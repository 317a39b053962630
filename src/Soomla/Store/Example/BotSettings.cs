/*
 * Tunes one bot's difficulty from the level saved under "ChoosenLevel" and gives the bot random
 * clothing and skin textures. Start writes fight chance, fight cooldown, top speed and jump height
 * into the linked BotsController, then picks the textures.
 */
using UnityEngine;

namespace Soomla.Store.Example
{
    public class BotSettings : MonoBehaviour
    {
        public Renderer botRenderer;
        public Texture[] ClothesTextures;
        public Texture[] SkinTextures;
        /// <summary>
        /// Controller whose public tuning fields Start overwrites; it must be assigned, since every
        /// level case writes through it.
        /// </summary>
        public BotsController botsControlScript;

        // Use this for initialization
        void Start()
        {
        
            string choosenLevel = PlayerPrefs.GetString("ChoosenLevel");
        
            // Harder levels raise fight chance, top speed and jump height and shorten the
            // cooldown. For example, Level1 gives a 20% chance, 7 s cooldown, 700 speed and height
            // 1, while Level5 gives 75%, 2 s, 800 and 1.5. Any other value, including an empty
            // string, leaves the controller's own values in place.
            switch (choosenLevel)
            {
                case "Level1":
                    botsControlScript.FightProbability = 20f;
                    botsControlScript.coolDownFightTime = 7.0f;
                    botsControlScript.absoluteMaxSpeed = 700f;
                    botsControlScript.jumpHeight = 1f;
                    break;
                case "Level2":
                    botsControlScript.FightProbability = 40.0f;
                    botsControlScript.coolDownFightTime = 5f;
                    botsControlScript.absoluteMaxSpeed = 725f;
                    botsControlScript.jumpHeight = 1.1f;
                    break;
                case "Level3":
                    botsControlScript.FightProbability = 60.0f;
                    botsControlScript.coolDownFightTime = 4f;
                    botsControlScript.absoluteMaxSpeed = 750f;
                    botsControlScript.jumpHeight = 1.2f;
                    break;
                case "Level4":
                    botsControlScript.FightProbability = 65.0f;
                    botsControlScript.coolDownFightTime = 3f;
                    botsControlScript.absoluteMaxSpeed = 775f;
                    botsControlScript.jumpHeight = 1.3f;
                    break;
                case "Level5":
                    botsControlScript.FightProbability = 75.0f;
                    botsControlScript.coolDownFightTime = 2f;
                    botsControlScript.absoluteMaxSpeed = 800f;
                    botsControlScript.jumpHeight = 1.5f;
                    break;
            }
        
            AssignBotGraphic();
        }

        private void AssignBotGraphic()
        {

            // Random.Range with integer bounds excludes the upper bound, so the indices run from 0
            // to Length-1.
            int textureClothesNumber = Random.Range(0, ClothesTextures.Length);
            int textureSkinNumber = Random.Range(0, SkinTextures.Length);
            // Slot 0 takes the clothing texture and slot 1 the skin, so the renderer needs at
            // least two materials. The edited array is assigned back so the renderer uses it.
            Material[] mats = botRenderer.materials;
            mats[0].mainTexture = ClothesTextures[textureClothesNumber];
            mats[1].mainTexture = SkinTextures[textureSkinNumber];
            botRenderer.materials = mats;
        

        }
    }
}
