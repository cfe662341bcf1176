/*
 * Static helpers for cards as scene objects: reading value and suit from the object name,
 * sprite-based face-up or face-down state, finding a pile's top, and the placement and win rules.
 * Piles are chains of cards, each parented under the one below, so a pile's top is its deepest
 * first-child descendant.
 */
using UnityEngine;

namespace script
{
    public class Util
    {
        public static void SetLayer(GameObject gameObject, int layer)
        {
            // Includes inactive children, so every card stacked on this one changes layer with it.
            foreach (var item in gameObject.GetComponentsInChildren<Transform>(true))
            {
                item.gameObject.layer = layer;
            }
        }

        public static bool IsPlaceHolder(GameObject gameObject)
        {
            return gameObject.tag.Equals("placeholder");
        }

        public static Card AsCard(GameObject gameObject)
        {
            if (!IsCard(gameObject)) return null;

            var name = gameObject.name;
            // The first character is the value and the second the suit, e.g. "TH" gives 10 of
            // Hearts.
            int value = ParseValue(name[0]);
            Suit suit = ParseSuit(name[1]);
            return new Card(value, suit);
        }

        public static string SpriteName(GameObject g)
        {
            return g.GetComponent<SpriteRenderer>().sprite.name;
        }

        public static void FlipCard(GameObject card)
        {
            SpriteRenderer sr = card.GetComponent<SpriteRenderer>();
            // A sprite named "back" means face down; flipping shows the face looked up by object
            // name, otherwise it shows the board deck's back.
            if (sr.sprite.name.Equals("back"))
            {
                sr.sprite = Deck.GetSprite(card.name);
            }
            else
            {
                sr.sprite = GameManager.gameManager.GetBoard().deck.back;
            }
        }

        public static bool IsCardFlipped(GameObject card)
        {
            return card.GetComponent<SpriteRenderer>().sprite.name.Equals("back");
        }

        public static bool IsStack(GameObject card)
        {
            return ContainsParent(card, "deck2");
        }

        /// <summary>
        /// Follows first children until it reaches an object with none, which may be the argument
        /// itself.
        /// </summary>
        public static GameObject GetKid(GameObject gameObject) =>
            gameObject.transform.childCount <= 0 ? gameObject : GetKid(gameObject.transform.GetChild(0).gameObject);

        public static bool CanPlaceOn(GameObject org, GameObject target)
        {
            // Only the top of a pile can receive a card.
            if (!target || target.transform.childCount > 0) return false;

            Card orgCard = AsCard(org);

            if (IsStack(target))
            {
                // A drop onto the waste passes only for a face-down card, while picked-up cards
                // are always face up.
                return IsCardFlipped(org);
            }

            if (IsPlaceHolder(target))
            {
                // Empty columns take only a king, and empty finish piles only an ace.
                if (target.name.Contains("main"))
                    return orgCard.value == 13;
                return target.name.Contains("finish") && orgCard.value == 1;
            }

            Card targetCard = AsCard(target);
            // Finish piles build up by suit one card at a time, e.g. 4 of Hearts on 3 of Hearts.
            if (ContainsParent(target, "finish"))
                return org.transform.childCount == 0 && orgCard.suit == targetCard.suit &&
                       orgCard.value == targetCard.value + 1;

            // Columns build down in alternating colors, e.g. a black 9 on a red 10.
            return orgCard.value + 1 == targetCard.value && !(orgCard.color == targetCard.color);
        }

        public static bool IsWin(GameObject lastPlace)
        {
            var card = AsCard(lastPlace);
            if (card.value == 13)
            {
                int i = 0;
                // This is called before the final king is parented into its pile, so a win means
                // the other three finish piles already end in a king.
                foreach (Transform trans in GameObject.Find("layout").transform)
                {
                    if (trans.name.Contains("finish"))
                    {
                        Debug.Log("Is in finish stack.");
                        if (GetChild(trans.gameObject).name.Contains("K")) i++;
                    }
                }

                Debug.Log("stacks: " + i);
                return i == 3;
            }

            return false;
        }

        public static GameObject GetChild(GameObject parent)
        {
            if (parent.transform.childCount > 0)
            {
                return GetChild(parent.transform.GetChild(0).gameObject);
            }

            return parent;
        }

        public static bool ContainsParent(GameObject gameObject, string name)
        {
            Transform parent = gameObject.transform.parent;
            // Checks the object's own name first, then each ancestor's.
            return gameObject.name.Contains(name) ||
                   parent != null && ContainsParent(parent.gameObject, name);
        }


        private static Suit ParseSuit(char c)
        {
            return c switch
            {
                'C' => Suit.Clubs,
                'H' => Suit.Hearts,
                'D' => Suit.Diamonds,
                'S' => Suit.Spades,
                _ => throw new System.InvalidOperationException()
            };
        }

        public static bool IsCard(GameObject potentialCard) =>
            potentialCard && potentialCard.tag.Equals("Card");

        /// <summary>
        /// Digit characters parse directly, and any other unlisted character makes int.Parse throw.
        /// </summary>
        private static int ParseValue(char c)
        {
            //"TJQKA"
            return c switch
            {
                'T' => 10,
                'J' => 11,
                'Q' => 12,
                'K' => 13,
                'A' => 1,
                _ => int.Parse(c.ToString())
            };
        }
    }
}
