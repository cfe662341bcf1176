/*
 * Builds the 52 card objects from a serialized sprite array, each face down and named after its
 * sprite, and keeps them in a shuffled list that Board deals from. Static lookups let other code
 * swap a card between its face sprite, found by the object's name, and the shared back sprite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace script
{
    public class Deck : MonoBehaviour
    {
        [SerializeField] private Sprite[] sprites = new Sprite[52];

        [SerializeField] private GameObject cardPrefab;

        [SerializeField] public Sprite back;

        /// <summary>
        /// Static, so the sprites loaded by a Deck serve every caller of GetSprite; a sprite name
        /// added twice makes Add throw.
        /// </summary>
        private static Dictionary<string, Sprite> spriteDictionary = new Dictionary<string, Sprite>(52);

        public List<GameObject> cards = new List<GameObject>(52);

        private static Sprite backSprite;

        private void Awake()
        {
            Init();
            backSprite = back;
        }

        private void Init()
        {
            for (int i = 0; i < 52; i++)
            {
                var sprite = sprites[i];
                spriteDictionary.Add(sprite.name, sprite);
                cards.Add(deal(i));
            }

            shuffle();
        }

        public static Sprite GetSprite(string card)
        {
            if (spriteDictionary.ContainsKey(card))
            {
                return spriteDictionary[card];
            }

            throw new ArgumentException($"No sprite found for card \"{card}\".");
        }

        public static Sprite GetBack()
        {
            return backSprite;
        }

        public GameObject deal(int i)
        {
            var sprite = sprites[i];
            GameObject cardObject = Instantiate(cardPrefab);
            // Cards start out showing the back, and other code treats a sprite named "back" as
            // face down.
            cardObject.GetComponent<SpriteRenderer>().sprite = back;
            cardObject.name = sprite.name;
            return cardObject;
        }


        public void shuffle()
        {
            var random = new System.Random();
            // Orders by a fresh random key per card, giving a new order on each call.
            cards = cards.OrderBy(x => random.Next()).ToList();
        }

        public void Reset()
        {
            foreach (GameObject go in cards)
            {
                go.GetComponent<SpriteRenderer>().sprite = back;
                // Clearing parents breaks the nested card chains, so a new deal starts from empty
                // holders.
                go.transform.parent = null;
            }
        }
    }
}
