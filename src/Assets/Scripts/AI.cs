/*
 * Chooses which card of its hand a computer-controlled player plays, and in chooseHokm picks a
 * hokm value from the opening cards. getNextCardToPlaceIndex is the entry point for play. It
 * branches on diff, then on whether GameManager.Instance.fieldCards is empty, and calls the find*
 * helpers, which scan a Player's cards and return a position in that hand or -1 when nothing fits.
 * All of this reads shared GameManager.Instance state (hokm, fieldCards, maxOfCards, typesGone,
 * gameType) and the friend's and opponents' actual hands, so player, friend and opponents must be
 * assigned before any call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Apart from hokmlazem, nothing carries over between calls; every decision is recomputed from the
/// hands and GameManager.Instance each time.
/// </summary>
public class AI {
    /// <summary>
    /// The hand being played from. Every index that the find* helpers and getNextCardToPlaceIndex
    /// return points into player.cards, and -1 means no card was chosen.
    /// </summary>
    public Player player;
    /// <summary>
    /// The partner's Player. Its cards are read directly, for example to see whether it holds the
    /// maxOfCards card of a type or still has hokm cards.
    /// </summary>
    public Player friend;
    /// <summary>
    /// Only positions 0 and 1 are read. Their cards, their nadare flags and opponents[0].Miborre
    /// feed the Normal and Hard decisions, and findweakestcardstart skips types flagged in nadare
    /// on either one.
    /// </summary>
    public Player[] opponents;
    /// <summary>
    /// Selects the Easy, Normal or Hard branch of getNextCardToPlaceIndex; any other value falls
    /// through to the final return of -1.
    /// </summary>
    public AIDiff diff;

    /// <summary>
    /// Set only in the Hard lead branch, once a run of top hokm cards is found, and mirrored to
    /// DataBaseHandler.Instance.SetAIHokmLazem on every change. While it is true, the AI leads its
    /// strongest hokm as long as that card equals maxOfCards for hokm. It is cleared as soon as
    /// that is no longer the case.
    /// </summary>
    public bool hokmlazem;
    public AI() {
    }

    /// <summary>
    /// Returns the position in p.cards of the card of the given type with the highest getNumber, or
    /// -1 if p holds none of that type. The strict greater-than keeps the first of equal cards:
    /// getNumber values 4, 9, 9 give the index of the first 9. Starting at -1 lets any card with a
    /// getNumber of 0 or more qualify.
    /// </summary>
    public int findstrongestindex(CardType type, Player p) {
        int strongestNumber = -1;
        int strongestIndex = -1;
        for (int i = 0; i < p.cards.Count; i++) {
            if (p.cards[i].type == type && p.cards[i].getNumber() > strongestNumber) {
                strongestNumber = p.cards[i].getNumber();
                strongestIndex = i;
            }
        }
        return strongestIndex;
    }
    /// <summary>
    /// Looks for the card of the given type in p to answer n, comparing only through Card.bigger.
    /// It keeps a running candidate and replaces it in four cases, checked in order; the result is
    /// the index of the last replacement, or -1 if p has no card of the type. The candidate starts
    /// as a placeholder of type None, whose number is 13 in naras and taknaras games and -1
    /// otherwise.
    /// </summary>
    public int findweakeststrongindex(CardType type, Player p, Card n) {
        Card card = new Card();
        if (GameManager.Instance.gameType == GameType.naras || GameManager.Instance.gameType == GameType.taknaras) {
               card.number = 13;
        } else {
            card.number = -1;
        }
        card.type = CardType.None;
        int result = -1;
        for (int i = 0; i < p.cards.Count; i++) {
            if (p.cards[i].type == type) {
                // A candidate that beats both this card and n gives way to this card when this
                // card also beats n, so among cards that beat n a lower one is kept.
                if (card.bigger(p.cards[i]) && card.bigger(n) && p.cards[i].bigger(n)) {
                    card = p.cards[i];
                    result = i;
                }
                else if (p.cards[i].bigger(card) && n.bigger(card) && p.cards[i].bigger(n)) {
                    // A candidate that loses to n (n is bigger) gives way to any card that beats
                    // n.
                    card = p.cards[i];
                    result = i;
                }
                else if (card.type == CardType.None) {
                    // The first card of the type that neither branch above takes becomes the
                    // candidate. So once p holds the type, the result is no longer -1, whatever
                    // the placeholder compares to.
                    card = p.cards[i];
                    result = i;
                }
                else if (card.bigger(p.cards[i]) && n.bigger(p.cards[i]) && n.bigger(card)) {
                    // While both this card and the candidate lose to n, the lower of the two is
                    // kept, so with no card able to beat n the scan settles on a low card of the
                    // type.
                    card = p.cards[i];
                    result = i;
                }
            }
        }

        return result;
    }
    /// <summary>
    /// Same scan as findweakeststrongindex but with only its first two replacement rules, and both
    /// of them require p.cards[i].bigger(n). So the result is -1 unless some card of the type beats
    /// n. Callers fall back to findweakestcard, or treat an opponent as having nothing bigger, on
    /// -1.
    /// </summary>
    public int findweakeststrongindex2(CardType type, Player p, Card n) {
        Card card = new Card();
        if (GameManager.Instance.gameType == GameType.naras || GameManager.Instance.gameType == GameType.taknaras) {
               card.number = 13;
        } else {
            card.number = -1;
        }
        card.type = CardType.None;
        int result = -1;
        for (int i = 0; i < p.cards.Count; i++) {
            if (p.cards[i].type == type) {
                if (card.bigger(p.cards[i]) && card.bigger(n) && p.cards[i].bigger(n)) {
                    card = p.cards[i];
                    result = i;
                }
                else if (p.cards[i].bigger(card) && n.bigger(card) && p.cards[i].bigger(n)) {
                    card = p.cards[i];
                    result = i;
                }
            }
        }

        return result;
    }
    /// <summary>
    /// Returns the position in p.cards of the type's card with the lowest getNumber, keeping the
    /// first of equal values, or -1 if there is none. Only cards whose getNumber is below the
    /// starting 14 can be picked.
    /// </summary>
    public int findweakestindex(CardType type, Player p) {
        int weakestNumber = 14;
        int weakestIndex = -1;
        for (int i = 0; i < p.cards.Count; i++) {
            if (p.cards[i].type == type && p.cards[i].getNumber() < weakestNumber) {
                weakestNumber = p.cards[i].getNumber();
                weakestIndex = i;
            }
        }
        return weakestIndex;
    }
    /// <summary>
    /// Same as the two-argument overload but always searches the AI's own player hand. The decision
    /// code uses it, for example, to play its lowest card of a type in which friend holds the
    /// maxOfCards card.
    /// </summary>
    public int findweakestindex(CardType type) {
        int weakestNumber = 14;
        int weakestIndex = -1;
        for (int i = 0; i < player.cards.Count; i++) {
            if (player.cards[i].type == type && player.cards[i].getNumber() < weakestNumber) {
                weakestNumber = player.cards[i].getNumber();
                weakestIndex = i;
            }
        }
        return weakestIndex;
    }

    /// <summary>
    /// Picks a low card to lead with in the Hard branch. First it chooses a type: the non-hokm type
    /// with the fewest cards in hand among those that neither opponent has flagged in nadare. If
    /// none qualifies, it takes the non-hokm type with the fewest cards ignoring nadare, and
    /// finally hokm itself. It then takes the weakest card of that type, but drops it when its
    /// getNumber exceeds 9 or the hand holds no hokm. The fallbacks are the weakest non-hokm card,
    /// then the weakest card of all.
    /// </summary>
    public int findweakestcardstart() {
        CardType type = CardType.None;
        int[] typeCounts = player.numOfTypes();
        // Zero marks that no type has been chosen yet, so the first non-empty type is taken and
        // later ones only by strictly fewer cards, which keeps the lower type index on ties.
        // Example: typeCounts {3, 0, 2, 4}, hokm 3, no nadare flags. Type 0 is taken with 3, type
        // 1 is empty, type 2 replaces it with 2, and type 3 is hokm, so type 2 is chosen.
        int fewestCount = 0;
        for (int i = 0; i < 4; i++) {
            if (!opponents[0].nadare[i] && !opponents[1].nadare[i] && GameManager.Instance.hokm != (CardType)i) {
                if (typeCounts[i] != 0 && fewestCount == 0) {
                    fewestCount = typeCounts[i];
                    type = (CardType)i;
                }
                else if (typeCounts[i] != 0 && fewestCount > typeCounts[i]) {
                    fewestCount = typeCounts[i];
                    type = (CardType)i;
                }
            }
        }
        // fewestCount is still 0 here, because it only changes together with type. This pass
        // repeats the choice without the nadare filter.
        if (type == CardType.None) {
            for (int i = 0; i < 4; i++) {
                if (GameManager.Instance.hokm != (CardType)i) {
                    if (typeCounts[i] != 0 && fewestCount == 0) {
                        fewestCount = typeCounts[i];
                        type = (CardType)i;
                    }
                    else if (typeCounts[i] != 0 && fewestCount > typeCounts[i]) {
                        fewestCount = typeCounts[i];
                        type = (CardType)i;
                    }
                }
            }
        }
        // Only happens when every card in hand is hokm or the hand is empty.
        if (type == CardType.None) {
            type = GameManager.Instance.hokm;
        }
        int weakestNumber = 14;
        int result = -1;
        for (int i = 0; i < player.cards.Count; i++) {
            if (player.cards[i].type == type && player.cards[i].getNumber() < weakestNumber) {
                weakestNumber = player.cards[i].getNumber();
                result = i;
            }
        }
        // If the weakest card of the chosen type has getNumber 11, it exceeds 9 and is dropped.
        // When the hand holds no hokm, every first choice is dropped here, so the next loop picks
        // the weakest non-hokm card over all types. weakestNumber is reset so that loop compares
        // from scratch.
        if (weakestNumber > 9 || typeCounts[(int)GameManager.Instance.hokm] == 0) {
            result = -1;
            weakestNumber = 14;
        }

        if (result == -1) {
            for (int i = 0; i < player.cards.Count; i++) {
                if (player.cards[i].type != GameManager.Instance.hokm && player.cards[i].getNumber() < weakestNumber) {
                    weakestNumber = player.cards[i].getNumber();
                    result = i;
                }
            }
        }

        // Last resort, which includes hokm cards. It stays -1 only when no card has a getNumber
        // below 14, for example when the hand is empty.
        if (result == -1) {
            for (int i = 0; i < player.cards.Count; i++) {
                if (player.cards[i].getNumber() < weakestNumber) {
                    weakestNumber = player.cards[i].getNumber();
                    result = i;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Same three-stage choice as findweakestcardstart, except the type is picked without looking
    /// at the opponents' nadare flags: the non-hokm type with the fewest cards (lower index on
    /// ties), else hokm. The weakest card of it is dropped when its getNumber exceeds 9 or no hokm
    /// is held; then comes the weakest non-hokm card, then the weakest card overall. Normal and
    /// Hard use it as the general fallback.
    /// </summary>
    public int findweakestcard() {
        CardType type = CardType.None;
        int[] typeCounts = player.numOfTypes();
        int fewestCount = 0;
        for (int i = 0; i < 4; i++) {
            if (GameManager.Instance.hokm != (CardType)i) {
                if (typeCounts[i] != 0 && fewestCount == 0) {
                    fewestCount = typeCounts[i];
                    type = (CardType)i;
                }
                else if (typeCounts[i] != 0 && fewestCount > typeCounts[i]) {
                    fewestCount = typeCounts[i];
                    type = (CardType)i;
                }
            }
        }
        if (type == CardType.None) {
            type = GameManager.Instance.hokm;
        }
        int weakestNumber = 14;
        int result = -1;
        for (int i = 0; i < player.cards.Count; i++) {
            if (player.cards[i].type == type && player.cards[i].getNumber() < weakestNumber) {
                weakestNumber = player.cards[i].getNumber();
                result = i;
            }
        }
        if (weakestNumber > 9 || typeCounts[(int)GameManager.Instance.hokm] == 0) {
            result = -1;
            weakestNumber = 14;
        }

        if (result == -1) {
            for (int i = 0; i < player.cards.Count; i++) {
                if (player.cards[i].type != GameManager.Instance.hokm && player.cards[i].getNumber() < weakestNumber) {
                    weakestNumber = player.cards[i].getNumber();
                    result = i;
                }
            }
        }

        if (result == -1) {
            for (int i = 0; i < player.cards.Count; i++) {
                if (player.cards[i].getNumber() < weakestNumber) {
                    weakestNumber = player.cards[i].getNumber();
                    result = i;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the position in player.cards to play next, or -1 when diff matches no branch. Field
    /// cards are read in play order from GameManager.Instance.fieldCards, and fieldCards[0] fixes
    /// the type to follow; an empty list means the AI leads. When following, the hand's cards of
    /// the lead type are gathered first. If there are none and the lead type is not hokm, hokm
    /// cards are considered instead.
    /// </summary>
    public int getNextCardToPlaceIndex() {
        // The hokm and non-hokm splits of both hands are rebuilt on every call. Their elements
        // come from player.cards and friend.cards, and player.cards.IndexOf maps a chosen element
        // back to its position in the hand.
        List<Card> cardsOtherHokm = new List<Card>();
        List<Card> cardsHokm = new List<Card>();
        List<Card> FriendscardsOtherHokm = new List<Card>();
        List<Card> FriendscardsHokm = new List<Card>();

        //Separate Hokm from other types

        for (int i = 0; i < player.cards.Count; i++) {
            if (player.cards[i].type == GameManager.Instance.hokm) {
                cardsHokm.Add(player.cards[i]);
            } else {
                cardsOtherHokm.Add(player.cards[i]);
            }
        }

        for (int i = 0; i < friend.cards.Count; i++) {
            if (friend.cards[i].type == GameManager.Instance.hokm) {
                FriendscardsHokm.Add(friend.cards[i]);
            } else {
                FriendscardsOtherHokm.Add(friend.cards[i]);
            }
        }

        // Easy leads with the first card equal to maxOfCards for its type, else a random card.
        // When following, it plays the first lead-type card equal to maxOfCards, else the first
        // lead-type card in hand order, and a random card only with no lead-type card.
        // UnityEngine.Random.Range with int bounds excludes the upper bound, so the index stays
        // within 0 to Count - 1.
        if (diff == AIDiff.Easy) {
            if (GameManager.Instance.fieldCards.Count == 0) {
                for (int i = 0; i < player.cards.Count; i++) {
                    if (player.cards[i].getNumber() == GameManager.Instance.maxOfCards[(int)player.cards[i].type]) {
                        Debug.Log("Here");
                        return player.cards.IndexOf(player.cards[i]);
                    }
                }
                Debug.Log("Here");
                return UnityEngine.Random.Range(0, player.cards.Count);
            }

            List<Card> cardList = new List<Card>();

            for (int i = 0; i < player.cards.Count; i++) {
                if (player.cards[i].type == GameManager.Instance.fieldCards[0].type) {
                    cardList.Add(player.cards[i]);
                }
            }

            if (cardList.Count > 0) {
                for (int i = 0; i < cardList.Count; i++) {
                    if (cardList[i].getNumber() == GameManager.Instance.maxOfCards[(int)cardList[i].type]) {
                        Debug.Log("Here");
                        return player.cards.IndexOf(cardList[i]);
                    }
                }
                Debug.Log("Here");
                return player.cards.IndexOf(cardList[0]);
            } else {
                Debug.Log("Here");
                return UnityEngine.Random.Range(0, player.cards.Count);
            }
        } else if (diff == AIDiff.Normal) {
            // Normal lead, tried in order: its own non-hokm card equal to maxOfCards for its type;
            // its weakest card of a non-hokm type in which friend holds the maxOfCards card; a
            // maxOfCards hokm card when it holds only hokm. Then, if friend still has hokm, it
            // plays its weakest card of a type that isMohemTypes leaves false. Otherwise it plays
            // findweakestcard.
            if (GameManager.Instance.fieldCards.Count == 0) {
                for (int i = 0; i < cardsOtherHokm.Count; i++) {
                    if (cardsOtherHokm[i].getNumber() == GameManager.Instance.maxOfCards[(int)cardsOtherHokm[i].type]) {
                        Debug.Log("Here");
                        return player.cards.IndexOf(cardsOtherHokm[i]);
                    }
                }

                for (int i = 0; i < FriendscardsOtherHokm.Count; i++) {
                    if (FriendscardsOtherHokm[i].getNumber() == GameManager.Instance.maxOfCards[(int)FriendscardsOtherHokm[i].type]) {
                        int WeakestIndex = findweakestindex(FriendscardsOtherHokm[i].type);
                        if (WeakestIndex != -1) {
                            Debug.Log("Here");
                            return WeakestIndex;
                        }
                    }
                }

                if (cardsOtherHokm.Count == 0) {
                    for (int i = 0; i < cardsHokm.Count; i++) {
                        if (cardsHokm[i].getNumber() == GameManager.Instance.maxOfCards[(int)cardsHokm[i].type]) {
                            Debug.Log("Here");
                            return player.cards.IndexOf(cardsHokm[i]);
                        }
                    }
                }

                int indexFriendsWeakestHokm = findweakestindex(GameManager.Instance.hokm, friend);
                if (indexFriendsWeakestHokm != -1) {
                    // isMohemTypes starts all true. A non-hokm type becomes false when friend
                    // holds none of it, then any type becomes true again when opponents[0] or
                    // opponents[1] holds none of it. Example with hokm 0: friend has no type 2 and
                    // both opponents hold type 2, so only type 2 stays false, and the AI plays its
                    // weakest type 2 card if it has one.
                    bool[] isMohemTypes = new bool[4];
                    for (int i = 0; i < 4; i++) {
                        isMohemTypes[i] = true;
                    }
                    for (int i = 0; i < 4; i++) {
                        if (i != (int)GameManager.Instance.hokm) {
                            int indexInPlayerWeak = findweakestindex((CardType)i, friend);
                            if (indexInPlayerWeak == -1) {
                                isMohemTypes[i] = false;
                            }
                        }
                    }
                    for (int i = 0; i < 4; i++) {
                        if (findweakestindex((CardType)i, opponents[0]) == -1) {
                            isMohemTypes[i] = true;
                        } else if (findweakestindex((CardType)i, opponents[1]) == -1) {
                            isMohemTypes[i] = true;
                        }
                    }
                    for (int i = 0; i < isMohemTypes.Length; i++) {
                        if (isMohemTypes[i] == false) {
                            int WeakestIndex = findweakestindex((CardType)i, player);
                            if (WeakestIndex != -1) {
                                Debug.Log("Here");
                                return WeakestIndex;
                            }
                        }
                    }
                } else {
                    Debug.Log("Here");
                    return findweakestcard();
                }
                Debug.Log("Here");
                return findweakestcard();
            }

            // Normal following. When the AI holds the lead type, WeIsUp decides between the branch
            // below and, if false, playing its weakest lead-type card at the end. isFourCards
            // marks that two or three cards are already down.
            List<Card> cardList = new List<Card>();

            for (int i = 0; i < player.cards.Count; i++) {
                if (player.cards[i].type == GameManager.Instance.fieldCards[0].type) {
                    cardList.Add(player.cards[i]);
                }
            }

            if (cardList.Count > 0) {
                bool WeIsUp = false;
                bool isFourCards = false;
                // With three field cards, if fieldCards[1] is not bigger than fieldCards[0] or not
                // bigger than fieldCards[2], the answer is findweakeststrongindex of the lead type
                // against findStrongestFieldCard. Otherwise WeIsUp stays false and the weakest
                // lead-type card is played.
                if (GameManager.Instance.fieldCards.Count == 3) {
                    isFourCards = true;
                    if (GameManager.Instance.fieldCards[1].bigger(GameManager.Instance.fieldCards[0]) == false ||
                        GameManager.Instance.fieldCards[1].bigger(GameManager.Instance.fieldCards[2]) == false) {
                        WeIsUp = true;
                        Debug.Log("Here");
                        return findweakeststrongindex(cardList[0].type, player, GameManager.Instance.findStrongestFieldCard());
                    }
                } else if (GameManager.Instance.fieldCards.Count == 2) {
                    // With two field cards, WeIsUp is set when fieldCards[0] does not beat
                    // fieldCards[1], or when maxOfCards for its type is at least
                    // fieldCards[0].getNumber. With one field card it is always set.
                    isFourCards = true;
                    if (GameManager.Instance.fieldCards[0].bigger(GameManager.Instance.fieldCards[1]) == false ||
                        GameManager.Instance.fieldCards[0].bigger(GameManager.Instance.fieldCards[1]) == false ||
                        GameManager.Instance.maxOfCards[(int)GameManager.Instance.fieldCards[0].type] >= GameManager.Instance.fieldCards[0].getNumber()
                        ) {
                        WeIsUp = true;
                    }
                } else if(GameManager.Instance.fieldCards.Count == 1) {
                    WeIsUp = true;
                }
                if (WeIsUp) {
                    int FriendsStrongestIndex = findstrongestindex(cardList[0].type, friend);
                    // myBestIndex is the strongest lead-type card. It is replaced by the weakest
                    // one when even the strongest is not bigger than the current strongest field
                    // card, so a losing card is played as low as possible.
                    int myBestIndex = findstrongestindex(cardList[0].type, player);
                    if (myBestIndex != -1 && player.cards[myBestIndex].bigger(GameManager.Instance.findStrongestFieldCard()) == false) {
                        myBestIndex = findweakestindex(cardList[0].type, player);
                    }
                    // With two field cards this plays myBestIndex, or findweakestcard when
                    // myBestIndex is -1.
                    if (isFourCards) {
                        if (GameManager.Instance.fieldCards.Count == 3) {
                            Debug.Log("Here");
                            return findweakeststrongindex(cardList[0].type, player, GameManager.Instance.findStrongestFieldCard());
                        } else {
                            if (myBestIndex != -1) {
                                Debug.Log("Here");
                                return myBestIndex;
                            } else {
                                Debug.Log("Here");
                                return findweakestcard();
                            }
                        }
                    }

                    //friend is up 
                    if (FriendsStrongestIndex != -1) {
                        // Reached with a single field card. If friend holds the maxOfCards card of
                        // the lead type, or friend's strongest lead-type card outranks the AI's by
                        // getNumber, the AI plays its weakest lead-type card. Otherwise it plays
                        // its strongest, looked up again because myBestIndex may have been
                        // switched to the weakest.
                        if (friend.cards[FriendsStrongestIndex].getNumber() == GameManager.Instance.maxOfCards[(int)cardList[0].type]) {
                            Debug.Log("Here");
                            return findweakestindex(cardList[0].type);
                        } else {
                            if (myBestIndex == -1 || player.cards[myBestIndex].getNumber() < friend.cards[FriendsStrongestIndex].getNumber()) {
                                Debug.Log("Here");
                                return findweakestindex(cardList[0].type);
                            } else {
                                Debug.Log("Here");
                                return findstrongestindex(cardList[0].type, player);
                            }
                        }
                    } else {
                        // Friend has no lead-type card. When friend still holds hokm and
                        // opponents[0] holds the lead type, the weakest lead-type card is played;
                        // otherwise myBestIndex, falling back to findweakestcard.
                        if (findweakestindex(GameManager.Instance.hokm, friend) != -1) {
                            if (findweakestindex(cardList[0].type, opponents[0]) != -1) {
                                Debug.Log("Here");
                                return findweakestindex(cardList[0].type, player);
                            } else {
                                if (myBestIndex != -1) {
                                    Debug.Log("Here");
                                    return myBestIndex;
                                } else {
                                    Debug.Log("Here");
                                    return findweakestcard();
                                }
                            }
                        } else {
                            if (myBestIndex != -1) {
                                Debug.Log("Here");
                                return myBestIndex;
                            } else {
                                Debug.Log("Here");
                                return findweakestcard();
                            }
                        }
                    }
                } else {
                    Debug.Log("Here");
                    return findweakestindex(cardList[0].type);
                }
            } else {

                // No lead-type card in hand; if the lead type is hokm, findweakestcard is played.
                // Otherwise wsi is the hokm card that beats the strongest field card per
                // findweakeststrongindex2, or -1. It is played unless fieldCards[1] beats both
                // other cards (three down) or fieldCards[0] beats fieldCards[1] (two down). In
                // those cases, or when wsi is -1, findweakestcard is played.
                if (GameManager.Instance.fieldCards[0].type != GameManager.Instance.hokm) {
                    int wsi = findweakeststrongindex2(GameManager.Instance.hokm, player, GameManager.Instance.findStrongestFieldCard());
                    if (GameManager.Instance.fieldCards.Count == 3) {
                        if (GameManager.Instance.fieldCards[1].bigger(GameManager.Instance.fieldCards[0]) &&
                            GameManager.Instance.fieldCards[1].bigger(GameManager.Instance.fieldCards[2])) {
                            Debug.Log("Here");
                            return findweakestcard();
                        } else {
                            if (wsi != -1) {
                                Debug.Log("Here");
                                return wsi;
                            } else {
                                Debug.Log("Here");
                                return findweakestcard();
                            }
                        }
                    }else if (GameManager.Instance.fieldCards.Count == 2) {
                        if (GameManager.Instance.fieldCards[0].bigger(GameManager.Instance.fieldCards[1])) {
                            Debug.Log("Here");
                            return findweakestcard();
                        } else {
                            if (wsi != -1) {
                                Debug.Log("Here");
                                return wsi;
                            } else {
                                Debug.Log("Here");
                                return findweakestcard();
                            }
                        }
                    } else {
                        if (wsi != -1) {
                            Debug.Log("Here");
                            return wsi;
                        } else {
                            Debug.Log("Here");
                            return findweakestcard();
                        }
                    }
                } else {
                    Debug.Log("Here");
                    return findweakestcard();
                }
            }
        } else if (diff == AIDiff.Hard) {
            // Hard lead: a hokmlazem check first, then its own non-hokm maxOfCards cards, then the
            // same steps as Normal. Here the isMohemTypes check comes before the friend's
            // maxOfCards check, and findweakestcardstart is the fallback.
            if (GameManager.Instance.fieldCards.Count == 0) {
                // Needs at least six hokm cards. number starts one above maxOfCards for hokm and
                // drops to the smallest card collected so far. A card is collected when its
                // getNumber is exactly one below that, so a descending run from maxOfCards is
                // gathered in hand order. With maxOfCards 12 and hokm getNumbers 12, 11, 10, 4, 7,
                // 2 in that order, 12, 11 and 10 are collected; three is more than two, so
                // hokmlazem is set. The same cards in order 10, 11, 12 collect only 12.
                if (hokmlazem == false && cardsHokm.Count >= 6) {
                    List<Card> cardsHokmList = new List<Card>();
                    int number = GameManager.Instance.maxOfCards[(int)GameManager.Instance.hokm] + 1;
                    for (int i = 0; i < cardsHokm.Count; i++) {
                        for (int j = 0; j < cardsHokmList.Count; j++) {
                            if (cardsHokmList[j].getNumber() < number) {
                                number = cardsHokmList[j].getNumber();
                            }
                        }
                        if (cardsHokm[i].getNumber() == number - 1) {
                            cardsHokmList.Add(cardsHokm[i]);
                        }
                    }
                    if (cardsHokmList.Count > 2) {
                        hokmlazem = true;
                        DataBaseHandler.Instance.SetAIHokmLazem(true);
                    }
                }
                if (hokmlazem) {
                    int strongestIndex = findstrongestindex(GameManager.Instance.hokm, player);
                    if (strongestIndex != -1) {
                        if (player.cards[strongestIndex].getNumber() == GameManager.Instance.maxOfCards[(int)GameManager.Instance.hokm]) {
                            Debug.Log("Here");
                            return strongestIndex;
                        } else {
                            hokmlazem = false;
                            DataBaseHandler.Instance.SetAIHokmLazem(false);
                        }
                    } else {
                        hokmlazem = false;
                        DataBaseHandler.Instance.SetAIHokmLazem(false);
                    }
                }
                // Among non-hokm cards equal to maxOfCards for their type, picks the one whose
                // type has the lowest typesGone count; the >= lets a later card win a tie.
                // Example: maxOfCards cards in types with typesGone 5 and 3 give the latter.
                int strongestNon = -1;
                int fewestGone = 14;
                for (int i = 0; i < cardsOtherHokm.Count; i++) {
                    if (cardsOtherHokm[i].getNumber() == GameManager.Instance.maxOfCards[(int)cardsOtherHokm[i].type] && fewestGone >= GameManager.Instance.typesGone[(int)cardsOtherHokm[i].type]) {
                        strongestNon = player.cards.IndexOf(cardsOtherHokm[i]);
                        fewestGone = GameManager.Instance.typesGone[(int)cardsOtherHokm[i].type];
                    }
                }

                if (strongestNon != -1) {
                    Debug.Log("Here");
                    return strongestNon;
                }

                // As in Normal, a maxOfCards hokm card is led here only when the hand holds
                // nothing but hokm.
                if (cardsOtherHokm.Count == 0) {
                    for (int i = 0; i < cardsHokm.Count; i++) {
                        if (cardsHokm[i].getNumber() == GameManager.Instance.maxOfCards[(int)cardsHokm[i].type]) {
                            Debug.Log("Here");
                            return player.cards.IndexOf(cardsHokm[i]);
                        }
                    }
                }

                int indexFriendsWeakestHokm = findweakestindex(GameManager.Instance.hokm, friend);
                if (indexFriendsWeakestHokm != -1) {
                    bool[] isMohemTypes = new bool[4];
                    for (int i = 0; i < 4; i++) {
                        isMohemTypes[i] = true;
                    }

                    for (int i = 0; i < 4; i++) {
                        if (i != (int)GameManager.Instance.hokm) {
                            int indexInPlayerWeak = findweakestindex((CardType)i, friend);
                            if (indexInPlayerWeak == -1) {
                                isMohemTypes[i] = false;
                            }
                        }
                    }
                    for (int i = 0; i < 4; i++) {
                        if (findweakestindex((CardType)i, opponents[0]) == -1) {
                            isMohemTypes[i] = true;
                        } else if (findweakestindex((CardType)i, opponents[1]) == -1) {
                            isMohemTypes[i] = true;
                        }
                    }
                    for (int i = 0; i < isMohemTypes.Length; i++) {
                        if (isMohemTypes[i] == false) {
                            int WeakestIndex = findweakestindex((CardType)i, player);
                            if (WeakestIndex != -1) {
                                Debug.Log("Here");
                                return WeakestIndex;
                            }
                        }
                    }

                    // Reached only when no false isMohemTypes entry produced a card. The AI plays
                    // its weakest card of a non-hokm type in which friend holds the maxOfCards
                    // card.
                    for (int i = 0; i < FriendscardsOtherHokm.Count; i++) {
                        if (FriendscardsOtherHokm[i].getNumber() == GameManager.Instance.maxOfCards[(int)FriendscardsOtherHokm[i].type]) {
                            int WeakestIndex = findweakestindex(FriendscardsOtherHokm[i].type);
                            if (WeakestIndex != -1) {
                                Debug.Log("Here");
                                return WeakestIndex;
                            }
                        }
                    }
                } else {
                    Debug.Log("Here");
                    return findweakestcardstart();
                }
                Debug.Log("Here");
                return findweakestcardstart();
            }

            // Hard following with the lead type in hand mirrors Normal, with three differences.
            // The three-card test applies only when the strongest field card is of the lead type.
            // The two-card case looks at what the opponents could play. The one-card case may play
            // its own maxOfCards card first.
            List<Card> cardList = new List<Card>();

            for (int i = 0; i < player.cards.Count; i++) {
                if (player.cards[i].type == GameManager.Instance.fieldCards[0].type) {
                    cardList.Add(player.cards[i]);
                }
            }

            if (cardList.Count > 0) {
                bool WeIsUp = false;
                bool isFourCards = false;
                // With three down and the strongest field card of the lead type, the same test as
                // Normal chooses findweakeststrongindex; when the test fails, the weakest
                // lead-type card is played. When the strongest field card is of another type,
                // WeIsUp stays false and the weakest lead-type card is played at the end.
                if (GameManager.Instance.fieldCards.Count == 3) {
                    isFourCards = true;
                    Card c = GameManager.Instance.findStrongestFieldCard();
                    if (c.type == cardList[0].type) {
                        if (GameManager.Instance.fieldCards[1].bigger(GameManager.Instance.fieldCards[0]) == false ||
                            GameManager.Instance.fieldCards[1].bigger(GameManager.Instance.fieldCards[2]) == false) {
                            WeIsUp = true;
                            Debug.Log("Here");
                            return findweakeststrongindex(cardList[0].type, player, GameManager.Instance.findStrongestFieldCard());
                        } else {
                            int wsi = findweakestindex(cardList[0].type, player);
                            if (wsi != -1) {
                                Debug.Log("Here");
                                return wsi;
                            }
                        }
                    }
                } else if (GameManager.Instance.fieldCards.Count == 2) {
                    isFourCards = true;
                    if (GameManager.Instance.fieldCards[0].bigger(GameManager.Instance.fieldCards[1]) == false ||
                        GameManager.Instance.fieldCards[0].bigger(GameManager.Instance.fieldCards[1]) == false ||
                        GameManager.Instance.maxOfCards[(int)GameManager.Instance.fieldCards[0].type] >= GameManager.Instance.fieldCards[0].getNumber()
                        ) {
                        WeIsUp = true;
                    }
                } else if(GameManager.Instance.fieldCards.Count == 1) {
                    WeIsUp = true;
                }
                if (WeIsUp) {
                    int FriendsStrongestIndex = findstrongestindex(cardList[0].type, friend);
                    int myBestIndex = findstrongestindex(cardList[0].type, player);
                    if (myBestIndex != -1 && player.cards[myBestIndex].bigger(GameManager.Instance.findStrongestFieldCard()) == false) {
                        myBestIndex = findweakestindex(cardList[0].type, player);
                    }
                    if (isFourCards) {
                        if (GameManager.Instance.fieldCards.Count == 3) {
                            Debug.Log("Here");
                            return findweakeststrongindex(cardList[0].type, player, GameManager.Instance.findStrongestFieldCard());
                        } else {
                            if (myBestIndex != -1) {
                                // For each opponent, findweakeststrongindex2 looks for a lead-type
                                // card bigger than fieldCards[0]. When, for both opponents, it
                                // finds none or finds one whose getNumber is below
                                // fieldCards[0].getNumber, the AI plays its weakest lead-type card
                                // instead of myBestIndex.
                                if (GameManager.Instance.fieldCards.Count == 2) {
                                    int indexOp0 = findweakeststrongindex2(cardList[0].type, opponents[0], GameManager.Instance.fieldCards[0]);
                                    int indexOp1 = findweakeststrongindex2(cardList[0].type, opponents[1], GameManager.Instance.fieldCards[0]);
                                    if ((indexOp0 != -1 && opponents[0].cards[indexOp0].getNumber() < GameManager.Instance.fieldCards[0].getNumber()) || indexOp0 == -1) {
                                        if ((indexOp1 != -1 && opponents[1].cards[indexOp1].getNumber() < GameManager.Instance.fieldCards[0].getNumber()) || indexOp1 == -1) {
                                            myBestIndex = findweakestindex(cardList[0].type, player);
                                            if (myBestIndex != -1) {
                                                Debug.Log("Here");
                                                return myBestIndex;
                                            } else {
                                                Debug.Log("Here");
                                                return findweakestcard();
                                            }
                                        }
                                    }
                                }
                                Debug.Log("Here");
                                return myBestIndex;
                            } else {
                                Debug.Log("Here");
                                return findweakestcard();
                            }
                        }
                    }

                    //friend is up 
                    if (FriendsStrongestIndex != -1) {
                        // One card down and friend holds the lead type. The AI first plays its own
                        // maxOfCards card, unless opponents[0] has the nadare flag for that card's
                        // type; the rest of the choice is as in Normal.
                        if (myBestIndex != -1 && player.cards[myBestIndex].getNumber() == GameManager.Instance.maxOfCards[(int)player.cards[myBestIndex].type] && !opponents[0].nadare[(int)player.cards[myBestIndex].type]) {
                            Debug.Log("Here");
                            return myBestIndex;
                        }
                        if (friend.cards[FriendsStrongestIndex].getNumber() == GameManager.Instance.maxOfCards[(int)cardList[0].type]) {
                            Debug.Log("Here");
                            return findweakestindex(cardList[0].type);
                        } else {
                            if (myBestIndex == -1 || player.cards[myBestIndex].getNumber() < friend.cards[FriendsStrongestIndex].getNumber()) {
                                Debug.Log("Here");
                                return findweakestindex(cardList[0].type);
                            } else {
                                Debug.Log("Here");
                                return findstrongestindex(cardList[0].type, player);
                            }
                        }
                    } else {
                        // Friend has no lead-type card but still has hokm. The AI first plays its
                        // strongest lead-type card if it equals maxOfCards, then falls back to
                        // Normal's rule.
                        if (findweakestindex(GameManager.Instance.hokm, friend) != -1) {
                            int strongestIndex = findstrongestindex(cardList[0].type, player);
                            if (strongestIndex != -1 && player.cards[strongestIndex].getNumber() == GameManager.Instance.maxOfCards[(int)cardList[0].type]) {
                                return strongestIndex;
                            }
                            if (findweakestindex(cardList[0].type, opponents[0]) != -1) {
                                Debug.Log("Here");
                                return findweakestindex(cardList[0].type, player);
                            } else {
                                if (myBestIndex != -1) {
                                    Debug.Log("Here");
                                    return myBestIndex;
                                } else {
                                    Debug.Log("Here");
                                    return findweakestcard();
                                }
                            }
                        } else {
                            if (myBestIndex != -1) {
                                Debug.Log("Here");
                                return myBestIndex;
                            } else {
                                Debug.Log("Here");
                                return findweakestcard();
                            }
                        }
                    }
                } else {
                    Debug.Log("Here");
                    return findweakestindex(cardList[0].type);
                }
            } else {
                // No lead-type card in hand: same as Normal, except in the two-card case where
                // fieldCards[0] beats fieldCards[1].
                if (GameManager.Instance.fieldCards[0].type != GameManager.Instance.hokm) {
                    int wsi = findweakeststrongindex2(GameManager.Instance.hokm, player, GameManager.Instance.findStrongestFieldCard());
                    if (GameManager.Instance.fieldCards.Count == 3) {
                        if (GameManager.Instance.fieldCards[1].bigger(GameManager.Instance.fieldCards[0]) &&
                            GameManager.Instance.fieldCards[1].bigger(GameManager.Instance.fieldCards[2])) {
                            Debug.Log("Here");
                            return findweakestcard();
                        } else {
                            if (wsi != -1) {
                                Debug.Log("Here");
                                return wsi;
                            } else {
                                Debug.Log("Here");
                                return findweakestcard();
                            }
                        }
                    } else if(GameManager.Instance.fieldCards.Count == 2) {
                        // Here findweakestcard is played when opponents[0].Miborre returns true
                        // for the lead type, or when fieldCards[0].getNumber exceeds maxOfCards
                        // for its type. Otherwise wsi is recomputed: the weakest hokm card when
                        // the strongest field card is not hokm, or findweakeststrongindex against
                        // it when it is. If that gives -1, findweakestcard is played.
                        if (GameManager.Instance.fieldCards[0].bigger(GameManager.Instance.fieldCards[1])) {
                            if (opponents[0].Miborre(GameManager.Instance.fieldCards[0].type)) {
                                Debug.Log("Here");
                                return findweakestcard();
                            } else {
                                Debug.Log(GameManager.Instance.fieldCards[0].getNumber());
                                Debug.Log(GameManager.Instance.maxOfCards[(int)GameManager.Instance.fieldCards[0].type]);
                                if (GameManager.Instance.fieldCards[0].getNumber() > GameManager.Instance.maxOfCards[(int)GameManager.Instance.fieldCards[0].type]) {
                                    Debug.Log("Here");
                                    return findweakestcard();
                                }

                                Card strongestFieldCard = GameManager.Instance.findStrongestFieldCard();
                                if (strongestFieldCard.type != GameManager.Instance.hokm) {
                                    wsi = findweakestindex(GameManager.Instance.hokm, player);
                                } else {
                                    wsi = findweakeststrongindex(GameManager.Instance.hokm, player, strongestFieldCard);
                                }

                                if (wsi != -1) {
                                    Debug.Log("Here");
                                    return wsi;
                                } else {
                                    Debug.Log("Here");
                                    return findweakestcard();
                                }
                            }
                        } else {
                            if (wsi != -1) {
                                Debug.Log("Here");
                                return wsi;
                            } else {
                                Debug.Log("Here");
                                return findweakestcard();
                            }
                        }
                    } else {
                        if (wsi != -1) {
                            Debug.Log("Here");
                            return wsi;
                        } else {
                            Debug.Log("Here");
                            return findweakestcard();
                        }
                    }
                } else {
                    Debug.Log("Here");
                    return findweakestcard();
                }
            }
        }
        // Reached only when diff is none of Easy, Normal or Hard.
        Debug.Log("Here");
        return -1;
    }

    /// <summary>
    /// Returns a hokm choice from the first five cards of player.cards, which must hold at least
    /// five cards. Without isGameWithSaras it is the type index 0 to 3 with the most of those
    /// cards, the lower index on ties. With it, the result may instead be 4, 5 or 6, chosen partly
    /// at random.
    /// </summary>
    public int chooseHokm() {
        int[] typeCounts = new int[4];
        int[] sumOfNumbers = new int[4];
        int[] lowestNumbers = new int[4];
        int[] highestNumbers = new int[4];
        for (int i = 0; i < 4; i++) {
            typeCounts[i] = 0;
            sumOfNumbers[i] = 0;
            // Per type, lowest starts at 13 and highest at -1, and a type absent from the five
            // cards keeps these values, which affects sumOfLowest below. These arrays use number,
            // not getNumber.
            lowestNumbers[i] = 13;
            highestNumbers[i] = -1;
        }

        for (int i = 0; i < 5; i++) {
            typeCounts[(int)player.cards[i].type]++;
            sumOfNumbers[(int)player.cards[i].type] += player.cards[i].number;
            if (lowestNumbers[(int)player.cards[i].type] > player.cards[i].number) {
                lowestNumbers[(int)player.cards[i].type] = player.cards[i].number;
            }

            if (highestNumbers[(int)player.cards[i].type] < player.cards[i].number) {
                highestNumbers[(int)player.cards[i].type] = player.cards[i].number;
            }
        }

        // The strict > keeps the lower type index on ties: counts {2, 2, 1, 0} give type 0 with
        // maxCount 2.
        int maxCount = typeCounts[0];
        int bestType = 0;
        for (int i = 1; i < 4; i++) {
            if (typeCounts[i] > maxCount) {
                bestType = i;
                maxCount = typeCounts[i];
            }
        }

        if (UserData.Instance.isGameWithSaras) {
            // If 12 minus the lowest number of bestType is at least its highest, a coin flip from
            // Random.Range(0, 2) returns bestType, or else 6 when that highest is 12 and 5
            // otherwise. If not, the coin flip returns bestType or 4. Example: lowest 3 and
            // highest 8 give 9 >= 8, so the result is bestType or 5.
            if (maxCount == 2) {
                return 12 - lowestNumbers[bestType] >= highestNumbers[bestType] ? ((UnityEngine.Random.Range(0, 2) != 1) ? bestType : (highestNumbers[bestType] == 12 ? 6 : 5)) : ((UnityEngine.Random.Range(0, 2) != 1) ? bestType : 4);
            } else {
                // Each absent type adds 13 to sumOfLowest. With all five cards in one type, the
                // three absent types alone add 39, so only sumOfAll below 22 can trigger the
                // one-in-five chance (Random.Range(0, 5) == 1) of returning 5.
                int sumOfLowest = 0;
                for (int i = 0; i < 4; i++) {
                    sumOfLowest += lowestNumbers[i];
                }

                int sumOfAll = 0;
                for (int i = 0; i < 4; i++) {
                    sumOfAll += sumOfNumbers[i];
                }

                if (sumOfLowest < 15 || sumOfAll < 22) {
                    return UnityEngine.Random.Range(0, 5) == 1 ? 5 : bestType;
                }
            }
            return bestType;
        } else {
            return bestType;
        }
    }
}
