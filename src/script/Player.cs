/*
 * Handles mouse play: clicking the draw pile moves its card to the waste, clicking the empty pile
 * recycles the waste, and face-up cards can be dragged and dropped. Moves share selectedCard,
 * target, targetPos and isMoving: a drop or draw sets them, MoveToTarget animates the card each
 * frame and reparents it on arrival, and RestoreValues clears them. A separate flipCard animation
 * turns a card over in two halves, swapping its sprite midway.
 */
using UnityEngine;

namespace script
{
    public class Player : MonoBehaviour
    {
        private readonly Vector2 cursorOffset = new Vector2(13, 6);

        /// <summary>
        /// Used for a card placed on another card: shifted down so the lower card stays visible,
        /// and nearer the camera so it draws on top.
        /// </summary>
        public static readonly Vector3 PLACE_OFFSET = new Vector3(0, Y_OFFSET, Z_OFFSET);

        /// <summary>
        /// Used on empty holders, the draw pile, the waste and finish piles: the card only moves
        /// nearer the camera, so cards stack exactly.
        /// </summary>
        public static readonly Vector3 PLACEHOLDER_OFFSET = new Vector3(0, 0, Z_OFFSET);
        GameObject selectedCard;
        GameObject target;
        Vector3 targetPos;
        bool isMoving;

        //Flip
        GameObject flipCard;
        bool endRotFlipCard;
        private const float RETURN_SPEED = 30f;
        private const float Z_OFFSET = -0.1f;
        private const float Y_OFFSET = -0.25f;

        GameObject[] deckHolder;

        private Camera _camera;

        [SerializeField] Texture2D cursor_grab, cursor_point;

        private void Start()
        {
            _camera = Camera.main;
            SetCursor(cursor_point);
            deckHolder = GameObject.Find("Board").GetComponent<Board>().deckHolder;
        }

        private void Update()
        {
            //Flip Kort
            if (flipCard) FlipCard();

            // Input is ignored while a card is moving, so one move finishes before the next
            // begins; the flip above runs even in the menu.
            if (isMoving)
            {
                MoveToTarget();
                return;
            }

            if (GameManager._gameState != GameState.Game) return;

            if (Input.GetMouseButtonDown(0))
            {
                var o = GetObjOnCursor();
                if (Util.IsCard(o))
                {
                    if (IsDeck(o))
                    {
                        // Clicking a card under a "deck1" object draws it and counts as a move.
                        GameManager.NewMove();
                        Draw(o);
                    }
                    else
                    {
                        if (CanPickUpCard(o))
                        {
                            AudioManager.Play("up");
                            PickUpCard(o);
                        }
                    }
                }
                else if (!flipCard)
                {
                    // A click on a non-card object under deck1 recycles the waste, and this waits
                    // until any flip has finished.
                    if (IsDeck(o))
                    {
                        ResetStack();
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (selectedCard)
                {
                    // The raycast misses the dragged card because PickUpCard put it on the Ignore
                    // Raycast layer, so it returns what lies beneath.
                    DropCard(GetObjOnCursor());
                    AudioManager.Play("down");
                }
            }


            if (selectedCard && !isMoving)
            {
                MoveWithMouse();
            }
        }

        private void FlipCard()
        {
            // The Y rotation is read before the slerp, so checks use last frame's angle, as a turn of
            // 0 to 180 degrees either way, since the engine reads -10 as 350.
            var angle = flipCard.transform.eulerAngles.y;
            if (angle > 180) angle = 360 - angle;
            // The card first turns toward -180 and, after the sprite swap, back to 0, so it never
            // ends up mirrored.
            var endRot = endRotFlipCard ? 0 : -180;

            flipCard.transform.rotation = Quaternion.Slerp(flipCard.transform.rotation,
                Quaternion.Euler(0, endRot, 0), 15.0f * Time.deltaTime);

            // At 90 degrees the card is edge-on, so the back-to-face swap is hidden there.
            if (angle >= 90)
            {
                SpriteRenderer sr = flipCard.GetComponent<SpriteRenderer>();

                if (sr.sprite.name.Equals("back"))
                {
                    sr.sprite = Deck.GetSprite(flipCard.name);
                    endRotFlipCard = true;
                }
            }

            // The flip is done once the card is within a degree of flat after the swap;
            // SetFlipCard(null) then resets the flag and rotation.
            if (angle <= 1 && endRotFlipCard)
            {
                SetFlipCard(null);
            }
        }

        private void ResetStack()
        {
            if (deckHolder[1].transform.childCount > 0) AudioManager.Play("shuffle1");
            // Each pass moves the waste's top (deepest) card onto the top of the draw pile, face
            // down, which restores the draw pile's original order.
            while (deckHolder[1].transform.childCount > 0)
            {
                selectedCard = Util.GetKid(deckHolder[1]);
                target = Util.GetKid(deckHolder[0]);
                selectedCard.transform.position = target.transform.position + PLACEHOLDER_OFFSET;
                Util.FlipCard(selectedCard);
                selectedCard.transform.SetParent(target.transform);
            }
            
            // selectedCard and target only served as loop temporaries and are cleared here.
            RestoreValues();
        }

        private bool IsDeck(GameObject o)
        {
            return o && Util.ContainsParent(o, "deck1");
        }

        private void PickUpCard(GameObject card)
        {
            selectedCard = card;
            // The card and every card stacked on it leave raycasts so the drop test sees what is
            // below; targetPos keeps the start position so a refused drop animates back.
            Util.SetLayer(selectedCard, LayerMask.NameToLayer("Ignore Raycast"));
            targetPos = selectedCard.transform.position;
            SetCursor(cursor_grab);
        }

        private void Draw(GameObject topCard)
        {
            selectedCard = topCard;

            target = Util.GetKid(deckHolder[1]);
            // Draws skip CanPlaceOn and stack exactly on the waste's top card.
            targetPos = target.transform.position + PLACEHOLDER_OFFSET;
            isMoving = true;
        }

        private void DropCard(GameObject targetObj)
        {
            SetCursor(cursor_point);

            if (Util.CanPlaceOn(
                selectedCard, targetObj))
            {
                target = targetObj;
                var selCard = Util.AsCard(selectedCard);
                var isFinish = Util.ContainsParent(target, "finish");

                targetPos = target.transform.position +
                            (Util.IsPlaceHolder(target) || isFinish
                                ? PLACEHOLDER_OFFSET
                                : PLACE_OFFSET);
                if (isFinish)
                {
                    // Pitch rises with the card, from 0.6 for an ace to 1.8 for a king.
                    AudioManager.Play("bell1", 0.5f + selCard.value * 0.1f);
                    // This runs before the card is reparented, so IsWin still finds it at its old
                    // place.
                    if (Util.IsWin(selectedCard)) GameManager.gameManager.OnWin();
                }

                GameManager.NewMove();
            }
            else
            {
                // With no target, the card only returns to targetPos, which still holds its pickup
                // position.
                target = null;
            }

            isMoving = true;
        }

        private void MoveToTarget()
        {
            var currentPos = selectedCard.transform.position;
            // Distance ignores depth, and within 0.1 units the card snaps to the exact target.
            if (Vector2.Distance(currentPos, targetPos) > 0.1f)
            {
                selectedCard.transform.position = Vector3.MoveTowards(currentPos, targetPos, Time.deltaTime * RETURN_SPEED);
            }
            else
            {
                selectedCard.transform.position = targetPos;

                if (target)
                {
                    AudioManager.Play("down");
                    // The old parent is read before reparenting: a card leaving the draw pile is
                    // turned face up, and a face-down column card it uncovered is revealed.
                    GameObject parent = selectedCard.transform.parent.gameObject;
                    if (IsDeck(parent))
                    {
                        SetFlipCard(selectedCard);
                    }
                    else if (Util.IsCard(parent) && Util.IsCardFlipped(parent))
                    {
                        SetFlipCard(parent);
                    }

                    selectedCard.transform.SetParent(target.transform);
                }

                RestoreValues();
            }
        }

        private void RestoreValues()
        {
            if (selectedCard) Util.SetLayer(selectedCard, LayerMask.NameToLayer("Default"));
            selectedCard = null;
            target = null;
            isMoving = false;
        }


        private GameObject GetObjOnCursor()
        {
            RaycastHit2D hit2D = Physics2D.Raycast(GetMousePos(), Vector2.zero);

            return hit2D ? hit2D.collider.gameObject : null;
        }

        private void SetFlipCard(GameObject gameObject)
        {
            // A different card still mid-flip is snapped to identity rotation and the flag is
            // cleared, so the next flip starts at its first half; passing null after a finished
            // flip does the same reset.
            if (flipCard && !flipCard.Equals(gameObject))
            {
                endRotFlipCard = false;
                flipCard.transform.rotation = Quaternion.identity;
            }

            flipCard = gameObject;
        }

        private void MoveWithMouse()
        {
            var pos = GetMousePos();
            // A fixed depth of -3 keeps the dragged card in front of the piles.
            selectedCard.transform.position = new Vector3(pos.x, pos.y, -3.0f);
        }

        private bool CanPickUpCard(GameObject card)
        {
            // Only face-up cards can be picked up, and only when nothing is already held.
            return card && !selectedCard && !Util.IsCardFlipped(card);
        }

        private Vector2 GetMousePos()
        {
            return _camera.ScreenToWorldPoint(Input.mousePosition);
        }

        private void SetCursor(Texture2D texture2D)
        {
            Cursor.SetCursor(texture2D, cursorOffset, CursorMode.ForceSoftware);
        }
    }
}
