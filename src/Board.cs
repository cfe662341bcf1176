/*
 * Deals a Klondike layout from the Deck: seven columns of one to seven cards with the last of each
 * face up, and the rest face down on the draw pile. Each card is stacked by parenting it under the
 * deepest object of a holder's first-child chain.
 */
using script;
using UnityEngine;

public class Board : MonoBehaviour
{
    [SerializeField] public GameObject[] mainHolder = new GameObject[7];
    [SerializeField] public GameObject[] finishHolder = new GameObject[4];
    [SerializeField] public GameObject[] deckHolder = new GameObject[2];
    [SerializeField] public Deck deck;

    private void Awake()
    {
    }

    public void NewLayout()
    {
        // Reset unparents every card, so GetKid below finds the empty holders instead of walking
        // into the last game's cards.
        deck.Reset();
        deck.shuffle();
        var index = 0;

        for (var i = 0; i < 7; i++)
        {
            for (var j = 0; j <= i; j++)
            {
                var ph = Util.GetKid(mainHolder[i]);
                // An empty column adds only the depth offset, while a card placed on a card also
                // shifts down so the column fans out.
                var pos = ph.transform.position + (Util.IsPlaceHolder(ph) ? Player.PLACEHOLDER_OFFSET : Player.PLACE_OFFSET);
                var card = deck.cards[index++];
                card.transform.position = pos;
                card.transform.SetParent(ph.transform);

                if (j == i)
                {
                    //Turn upwards(reveal)
                    Util.FlipCard(card);
                }
            }
        }

        // 1+2+…+7 = 28 cards are dealt, so the other 24 go face down to the draw pile, stacked
        // exactly with only a depth offset.
        for (var k = index; k < deck.cards.Count; k++)
        {
            var card = deck.cards[k];
            var ph = Util.GetKid(deckHolder[0]);
            var pos = ph.transform.position + Player.PLACEHOLDER_OFFSET;
            card.transform.position = pos;
            card.transform.SetParent(ph.transform);
        }
    }
}
