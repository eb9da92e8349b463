using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class to describe the databased used by the Game.
/// </summary>
public class CardDatabase
{
	public const string DeckResourceFilename = "Deck";
	public const string TestDeckResourceFilename = "TestDeck";
	public const string HeroesDeckResourceFilename = "HeroesDeck";
	public const string TestHeroesDeckResourceFilename = "TestHeroesDeck";

	private CardData[] deck;
	private CardData[] tutorialDeck;
	private CardData[] heroesBotDeck;
	public HeroeData[] heroesDeck;
	private CardData[] availableCardsCache;
	private CardData[] playersHandCache;

	/// <summary>
	/// The colors for the cards of type Unit.
	/// </summary>
	private Color[] unitCardColorsPerRarity;
	/// <summary>
	/// The colors for the cards of type Spell.
	/// </summary>
	private Color[] spellCardColorsPerRarity;
	/// <summary>
	/// The data used to increase the card to upper level.
	/// </summary>
	private CardLevelingDataArr cardLevelingData;

	/// <summary>
	/// The gold cost of the cards in the shop.
	/// </summary>
	private CardShopCost shopCostData;

	private int currentCharacter;

	private int m_length;

	/// <summary>
	/// The indices of the cards in the player's current hand.
	/// </summary>
	private int[] m_playerCardIndices;

	// Player 1 spells and crewmates
	private int[] m_player1CardIndices;

	// Player 2 spells and crewmates
	private int[] m_player2CardIndices;

	// Player 3 spells and crewmates
	private int[] m_player3CardIndices;

	/// <summary>
	/// Indexes of the cards that are not in the player's hand.
	/// </summary>
	private int[] m_unassignedItems;

	/// <summary>
	/// Indexes of the spells.
	/// </summary>
	private int[] spellIndices;

	/// <summary>
	/// Indexes of the units, this is designated by the cardType value.
	/// </summary>
	private int[] unitsIndices;

	/// <summary>
	/// A non-empty resourceName loads that deck and the test heroes, skipping the tutorial and bot
	/// decks, so GetTutorialCard and GetHeroBotCard then hit null arrays. Otherwise _deck wins over
	/// the default resource. Player indices come from the save system unless given.
	/// </summary>
	public CardDatabase(CardData[] _deck = null, int[] _playerCardIndices = null, string resourceName = "")
	{
		if (!string.IsNullOrEmpty(resourceName))
		{
			deck = LoadDeck(resourceName);
			heroesDeck = LoadHeroesTestDeck();
		}
		else
		{
			deck = _deck ?? LoadDeck();
			tutorialDeck = LoadTutorialDeck();
			heroesDeck = LoadHeroesDeck();
			heroesBotDeck = LoadHeroesBotDeck();
		}

		// Init needs the deck loaded first, because the unassigned list spans 0 to deck.Length -
		// 1.
		Init(deck.Length, _playerCardIndices ?? LoadPlayerCardIndices());
	}

	/// <summary>
	/// Builds only the index bookkeeping without any deck; members that read deck or the hero data
	/// cannot be used on this instance.
	/// </summary>
	public CardDatabase(int _numberOfItems, int[] _playerCardIndices)
	{
		Init(_numberOfItems, _playerCardIndices);
	}

	private void Init(int _numberOfItems, int[] _playerCardIndices)
	{
		m_length = _numberOfItems;
		m_playerCardIndices = _playerCardIndices;
		m_unassignedItems = CalculateAllUnassignedItems();
	}

	public CardData this[int index]
	{
		get { return deck[index]; }
	}

	public CardData[] GetDeck()
	{
		return deck;
	}

	public CardData GetTutorialCard(int _index)
	{
		return tutorialDeck[_index];
	}

	public CardData GetHeroBotCard(int _index)
	{
		return heroesBotDeck[_index];
	}

	public HeroeData GetHeroCard(int _index)
	{
		return heroesDeck[_index];
	}

	public int GetCurrentCharacter
	{
		get { return currentCharacter; }
	}

	public int Length
	{
		get { return m_length; }
	}

	public int[] PlayerCardIndices
	{
		get
		{
			return m_playerCardIndices;
		}

		set
		{
			m_playerCardIndices = value;
		}
	}

	public int[] PlayerCardIndices1
	{
		get
		{
			if(m_player1CardIndices == null || m_player1CardIndices.Length == 0)
			{
				// A fresh array on every read while nothing is set, so editing the returned
				// default is lost. It holds eight ids to match the eight-card hand rule used when
				// loading.
				return new int[] { 8, 10, 5, 19, 17, 20, 21, 22 };
			}

			return m_player1CardIndices;
		}

		set
		{
			m_player1CardIndices = value;	
		}
	}

	public int[] PlayerCardIndices2
	{
		get
		{
			if(m_player2CardIndices == null || m_player2CardIndices.Length == 0)
			{
				return new int[] { 8, 10, 5, 12, 17, 20, 21, 22 };
			}

			return m_player2CardIndices;
		}

		set
		{
			m_player2CardIndices = value;	
		}
	}

	public int[] PlayerCardIndices3
	{
		get
		{
			if(m_player3CardIndices == null || m_player3CardIndices.Length == 0)
			{
				return new int[] { 8, 10, 5, 12, 4, 20, 21, 22 };
			}
			
			return m_player3CardIndices;
		}

		set
		{
			m_player3CardIndices = value;	
		}
	}

	/// <summary>
	/// Get all the unassigned items.
	/// </summary>
	public int[] GetAllUnassignedItems()
	{
		if (m_unassignedItems == null)
		{
			m_unassignedItems = CalculateAllUnassignedItems();
		}

		return m_unassignedItems;
	}

	/// <summary>
	/// Draws numberOfAi distinct units, then numberOfSpells distinct spells, each unlocked at the
	/// saved player level. The retry loops never end if a hero asks for more cards of a type than
	/// are unlocked, or if that type has no cards at all.
	/// </summary>
	private int[] GenerateRandomCardsWithLimits(int _currentCharacter)
	{
		List<int> cardsIds = new List<int>();
		int[] allIndicesOfAllSpells = GetAllSpells();
		int[] allIndicesOfAllUnits = GetAllUnits();

		int _idTemp;

		// Getting the player level from the save system
		int _playerLevel = ServiceLocator.SaveSystem.GetPlayerLevel();

		// Getting the heroes based on id from the herosDeck
		HeroeData _heroes = GetHeroCard(_currentCharacter - 1);

		for(int i = 0 ; i < _heroes.numberOfAi ; i++)
		{
			_idTemp = allIndicesOfAllUnits[UnityEngine.Random.Range(0, allIndicesOfAllUnits.Length)];

			// We check whether the ID is already in list or whether the player level is below the card's unlock level
			while (cardsIds.Contains(_idTemp) || _playerLevel < deck[_idTemp].unlockLevel)
			{
				_idTemp = allIndicesOfAllUnits[UnityEngine.Random.Range(0, allIndicesOfAllUnits.Length)];
			}

			cardsIds.Add(_idTemp);
		}

		for(int i = 0 ; i < _heroes.numberOfSpells ; i++)
		{
			_idTemp = allIndicesOfAllSpells[UnityEngine.Random.Range(0, allIndicesOfAllSpells.Length)];

			while (cardsIds.Contains(_idTemp) || _playerLevel < deck[_idTemp].unlockLevel)
			{
				_idTemp = allIndicesOfAllSpells[UnityEngine.Random.Range(0, allIndicesOfAllSpells.Length)];
			}

			cardsIds.Add(_idTemp);
		}

		return cardsIds.ToArray();
	}

	/// <summary>
	/// Tests a swap on a copy of the hand and returns true only if the result holds exactly the
	/// current hero's numbers of spells and units. _playerCard is a position in the hand and
	/// _newCard a position in the unassigned list, not card ids.
	/// </summary>
	public bool CheckCardLimitsWithSwap(int _playerCard, int _newCard)
	{
		int numberOfSpells = 0;
		int numberOfAi = 0;
		int[] _playerCards = new int[m_playerCardIndices.Length];

		// We get the ids of the cards that were clicked so we can test the swap on a copy
		int _playerCardValue = PlayerCardIndices[_playerCard];
		int _newCardValue = GetAllUnassignedItems()[_newCard];

		// Copies so that a rejected swap leaves the real hand untouched.
		Array.Copy(m_playerCardIndices, _playerCards, m_playerCardIndices.Length);

		int _getPlayerCardIndex = Array.IndexOf(_playerCards, _playerCardValue);

		// We swap the player cards
		_playerCards[_getPlayerCardIndex] = _newCardValue;

		HeroeData _heroes = GetHeroCard(currentCharacter - 1);

		// We loop through all the cards and count the spells and the units
		for (int i = 0; i < _playerCards.Length; i++)
		{
			// Anything that is not a spell counts as a unit here.
			if (deck[_playerCards[i]].type == CardType.Spell)
				++numberOfSpells;
			else
				++numberOfAi;
		}

		if(numberOfSpells == _heroes.numberOfSpells && numberOfAi == _heroes.numberOfAi)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// With no hand, every index from 0 to m_length - 1 is unassigned, e.g. m_length 4 gives
	/// {0,1,2,3}. Otherwise ids in the hand are left out and ascending order is kept, so positions
	/// into this list change after every swap.
	/// </summary>
	private int[] CalculateAllUnassignedItems()
	{
		if (m_playerCardIndices == null || m_playerCardIndices.Length == 0)
		{
			int[] result = new int[m_length];

			for(int i = 0 ; i < m_length ; i++)
			{
				result[i] = i;
			}

			return result;
		}
		else
		{
			HashSet<int> set = new HashSet<int>(m_playerCardIndices);

			List<int> unassignedItems_temp = new List<int>();

			// We create a list of all the cards that are NOT in the player's hand
			for(int i = 0 ; i < m_length ; i++)
			{
				if (!set.Contains(i))
				{
					unassignedItems_temp.Add(i);
				}
			}

			int[] resultTempArray = unassignedItems_temp.ToArray();

			return resultTempArray;
		}
	}

	/// <summary>
	/// A saved hand is accepted only at exactly eight cards; a per-hero hand of any other length
	/// falls back to that hero's default. An unknown selected character resets to hero 1 and
	/// returns hero 1's cards.
	/// </summary>
	private int[] LoadPlayerCardIndices()
	{
		int[] savedCardIndices = ServiceLocator.SaveSystem.GetPlayerCards(0);

		// For p1
		int[] savedCardIndices1 = ServiceLocator.SaveSystem.GetPlayerCards(1);

		// For p2
		int[] savedCardIndices2 = ServiceLocator.SaveSystem.GetPlayerCards(2);

		// For p3
		int[] savedCardIndices3 = ServiceLocator.SaveSystem.GetPlayerCards(3);

		// If slot 0 is rejected, m_playerCardIndices keeps its earlier value, but the constructor
		// then overwrites it with this method's return value.
		if(savedCardIndices.Length == 8)
		{
			m_playerCardIndices = savedCardIndices;
		}

		if(savedCardIndices1.Length == 8)
		{
			m_player1CardIndices = savedCardIndices1;
		}
		else
		{
			m_player1CardIndices = PlayerCardIndices1;
		}

		if(savedCardIndices2.Length == 8)
		{
			m_player2CardIndices = savedCardIndices2;
		}
		else
		{
			m_player2CardIndices = PlayerCardIndices2;
		}

		if(savedCardIndices3.Length == 8)
		{
			m_player3CardIndices = savedCardIndices3;
		}
		else
		{
			m_player3CardIndices = PlayerCardIndices3;
		}
		
		// Get the current selected character
		currentCharacter = ServiceLocator.SaveSystem.GetSelectedCharacter();

		// Now we set the current character based on what we had earlier
		if(currentCharacter == 1)
		{
			// We return the first hero's cards
			if(m_player1CardIndices.Length == 8)
			{
				return m_player1CardIndices;
			}
		}
		else if(currentCharacter == 2)
		{
			// We return the second hero's cards
			if(m_player2CardIndices.Length == 8)
			{
				return m_player2CardIndices;
			}
		}
		else if(currentCharacter == 3)
		{
			// We return the third hero's cards
			if(m_player3CardIndices.Length == 8)
			{
				return m_player3CardIndices;
			}
		}
		else
		{
			// We return the first heroes cards since we don't have any active ones
			currentCharacter = 1;

			return m_player1CardIndices;
		}

		// We return the first heroes cards since we don't have any active ones
		currentCharacter = 1;

		return m_player1CardIndices;
	}

	/// <summary>
	/// Points the active hand at the chosen hero's array without copying, so later swaps also
	/// change that hero's own array. Any value above 3 uses hero 3's cards but still stores the
	/// given number as currentCharacter.
	/// </summary>
	public void ChangeCharacter(int _character)
	{
		// If we clicked on the current character there is nothing to change
		if(_character == currentCharacter)
		{
			return;
		}

		if(_character == 1)
		{
			m_playerCardIndices = m_player1CardIndices = PlayerCardIndices1;
			currentCharacter = _character;
		}
		else if(_character == 2)
		{
			m_playerCardIndices = m_player2CardIndices = PlayerCardIndices2;
			currentCharacter = _character;
		}
		else if(_character == 3)
		{
			m_playerCardIndices = m_player3CardIndices = PlayerCardIndices3;
			currentCharacter = _character;
		}
		else
		{
			m_playerCardIndices = m_player3CardIndices = PlayerCardIndices3;
			currentCharacter = _character;
		}

		RecalculateEverything();
	}

	/// <summary>
	/// Builds comma-separated strings of the character data esp player cards, unassigned cards
	/// </summary>
	public void PrintAllArrays()
	{
		// For player
		String _testCardIndexesPlayer = string.Empty;

		for (int i = 0; i < PlayerCardIndices.Length; i++)
		{
			_testCardIndexesPlayer = _testCardIndexesPlayer + "," + PlayerCardIndices[i].ToString();
		}

		// For player 1
		String _testCardIndexesPlayer1 = string.Empty;

		for (int i = 0; i < PlayerCardIndices1.Length; i++)
		{
			_testCardIndexesPlayer1 = _testCardIndexesPlayer1 + "," + PlayerCardIndices1[i].ToString();
		}

		// For player 2
		String _testCardIndexesPlayer2 = string.Empty;

		for (int i = 0; i < PlayerCardIndices2.Length; i++)
		{
		   _testCardIndexesPlayer2 = _testCardIndexesPlayer2 + "," + PlayerCardIndices2[i].ToString();
		}

		// For player 3
		String _testCardIndexesPlayer3 = string.Empty;

		for (int i = 0; i < PlayerCardIndices3.Length; i++)
		{
			_testCardIndexesPlayer3 = _testCardIndexesPlayer3 + "," + PlayerCardIndices3[i].ToString();
		}

		// Unassigned
		String _testUnAssigns = string.Empty;

		for (int i = 0; i < GetAllUnassignedItems().Length; i++)
		{
			_testUnAssigns = _testUnAssigns + "," + GetAllUnassignedItems()[i].ToString();
		}
	}

	/// <summary>
	/// Saves the changes of the cards.
	/// </summary>
	public void SaveChanges()
	{
		// The hero arrays are read through their getters, so a hero with no hand is saved with its
		// default eight cards.
		ServiceLocator.SaveSystem.SavePlayerCards(PlayerCardIndices, PlayerCardIndices1, PlayerCardIndices2, PlayerCardIndices3);
		ServiceLocator.SaveSystem.SaveSelectedCharacter(currentCharacter);
	}

	/// <summary>
	/// Both arguments are positions, in the hand and in the unassigned list; they are turned into
	/// card ids before SwapCards runs.
	/// </summary>
	public void SwapCardsByIndex(int _indexIntoPlayersHand = 0, int _indexIntoUnassignedCards = 0, bool _mustSave = true)
	{
		int _playerCardId = PlayerCardIndices[_indexIntoPlayersHand];
		int _unassignedCardId = GetAllUnassignedItems()[_indexIntoUnassignedCards];

		SwapCards(_playerCardId, _unassignedCardId, _mustSave);
	}

	public void SwapCards(int _playerCardId = 0, int _unassignedCardId = 0, bool _mustSave = true)
	{
		// Find the location of the player card we want to swap
		int _indexIntoPlayerHand = Array.IndexOf(m_playerCardIndices, _playerCardId);

		// Put the unassigned card in its place
		m_playerCardIndices[_indexIntoPlayerHand] = _unassignedCardId;

		// Saying available has changed
		m_unassignedItems = null;
		availableCardsCache = null;

		RecalculateEverything();

		if (_mustSave)
		{
			SaveChanges();
		}
	}

	/// <summary>
	/// Ids are written into the loaded resource itself and then each card is cloned, so the
	/// returned cards carry ids matching their positions while edits to them leave the resource
	/// alone. This also sets the colour, levelling and shop tables the other lookups read.
	/// </summary>
	public CardData[] LoadDeck(bool _assignIds = true)
	{
		DeckData _deckTemp = Resources.Load<DeckData>(DeckResourceFilename);

		DeckData deck = (ScriptableObject.CreateInstance(typeof(DeckData)) as DeckData);
		deck.deck = new CardData[_deckTemp.deck.Length];

		if (_assignIds)
		{
			for (var i = 0; i < _deckTemp.deck.Length; i++)
			{
				_deckTemp.deck[i].id = i;
			}
		}
		for (int i = 0; i < deck.deck.Length; i++)
		{
			deck.deck[i] = UnityEngine.Object.Instantiate(_deckTemp.deck[i]);
		}

		this.unitCardColorsPerRarity = _deckTemp.unitColorsPerRarity;
		this.spellCardColorsPerRarity = _deckTemp.spellColorsPerRarity;
		this.cardLevelingData = _deckTemp.levelingPerRarity;
		this.shopCostData = _deckTemp.cardsGoldCostForShop;

		return deck.deck;
	}

	public CardData[] LoadTutorialDeck(bool _assignIds = true)
	{
		DeckData _deckTemp = Resources.Load<DeckData>(DeckResourceFilename);

		DeckData deck = (ScriptableObject.CreateInstance(typeof(DeckData)) as DeckData);
		deck.tutorialDeck = new CardData[_deckTemp.tutorialDeck.Length];

		if (_assignIds)
		{
			for (var i = 0; i < _deckTemp.tutorialDeck.Length; i++)
			{
				_deckTemp.tutorialDeck[i].id = i;
			}
		}
		for (int i = 0; i < deck.tutorialDeck.Length; i++)
		{
			deck.tutorialDeck[i] = UnityEngine.Object.Instantiate(_deckTemp.tutorialDeck[i]);
		}

		return deck.tutorialDeck;
	}

	public CardData[] LoadHeroesBotDeck(bool _assignIds = true)
	{
		DeckData _deckTemp = Resources.Load<DeckData>(DeckResourceFilename);

		DeckData deck = (ScriptableObject.CreateInstance(typeof(DeckData)) as DeckData);
		deck.heroesBotDeck = new CardData[_deckTemp.heroesBotDeck.Length];

		if (_assignIds)
		{
			for (var i = 0; i < _deckTemp.heroesBotDeck.Length; i++)
			{
				_deckTemp.heroesBotDeck[i].id = i;
			}
		}
		for (int i = 0; i < deck.heroesBotDeck.Length; i++)
		{
			deck.heroesBotDeck[i] = UnityEngine.Object.Instantiate(_deckTemp.heroesBotDeck[i]);
		}

		return deck.heroesBotDeck;
	}

	private HeroeData[] LoadHeroesDeck()
	{
		HeroDeck _herosTemp = Resources.Load<HeroDeck>(HeroesDeckResourceFilename);
		
		return _herosTemp.heroesDeck;
	}

	/// <summary>
	/// Gets the number of cards needed to advance to the next level
	/// </summary>
	/// <param name="_id">cardId</param>
	/// <param name="_level">The current level.</param>
	/// <returns>Number of cards needed to advance to the next level.</returns>
	public int GetNextLevelCollectables(int _id, int _level)
	{
		switch (deck[_id].rarity) {
		case CardRarity.Normal:
			return cardLevelingData.common.cardsNeeded[_level];
		case CardRarity.Uncommon:
			return cardLevelingData.uncommon.cardsNeeded[_level];
		case CardRarity.Rare:
			return cardLevelingData.rare.cardsNeeded[_level];
		case CardRarity.Legendary:
			return cardLevelingData.legendary.cardsNeeded[_level];
		default:
			return -1;
		}
	}

	/// <summary>
	/// Gets the shop cost for card.
	/// </summary>
	/// <param name="_id">Identifier.</param>
	/// <returns>The shop cost for card.</returns>
	public int GetShopCostForCard(int _id)
	{
		switch (deck[_id].rarity) {
		case CardRarity.Normal:
			return shopCostData.goldCostForCommonShopCard;
		case CardRarity.Uncommon:
			return shopCostData.goldCostForUncommonShopCard;
		case CardRarity.Rare:
			return shopCostData.goldCostForRareShopCard;
		case CardRarity.Legendary:
			return shopCostData.goldCostForLegendaryShopCard;
		default:
			return -1;
		}
	}

	/// <summary>
	/// Gets the gold cost to raise the level of the card.
	/// </summary>
	/// <param name="_id">The cardId.</param>
	/// <param name="_level">Current level.</param>
	/// <returns>The next level gold cost.</returns>
	public int GetNextLevelGold(int _id, int _level)
	{
		switch (deck[_id].rarity) {
		case CardRarity.Normal:
			return cardLevelingData.common.goldCost[_level];
		case CardRarity.Uncommon:
			return cardLevelingData.uncommon.goldCost[_level];
		case CardRarity.Rare:
			return cardLevelingData.rare.goldCost[_level];
		case CardRarity.Legendary:
			return cardLevelingData.legendary.goldCost[_level];
		default:
			return -1;
		}
	}
	/// <summary>
	/// Gets the color of the rarity. For units and spells.
	/// </summary>
	/// <returns>The color of the rarity.</returns>
	/// <param name="rarity">Rarity.</param>
	/// <param name="cType">Type of Card.</param>
	public Color GetRarityColor(CardRarity rarity, CardType cType)
	{
		if (this.unitCardColorsPerRarity != null && this.spellCardColorsPerRarity != null) {
			switch (rarity) {
			case CardRarity.Normal:
				return cType == CardType.AI ? this.unitCardColorsPerRarity [0] : this.spellCardColorsPerRarity [0];
			case CardRarity.Uncommon:
				return cType == CardType.AI ? this.unitCardColorsPerRarity [1] : this.spellCardColorsPerRarity [1];
			case CardRarity.Rare:
				return cType == CardType.AI ? this.unitCardColorsPerRarity [2] : this.spellCardColorsPerRarity [2];
			case CardRarity.Legendary:
				return cType == CardType.AI ? this.unitCardColorsPerRarity [3] : this.spellCardColorsPerRarity [3];
			default:
				return Color.white;
			}
		} else {
			return Color.white;
		}
	}

	private CardData[] LoadTestDeck()
	{
		DeckData deck = Resources.Load<DeckData>(TestDeckResourceFilename);

		for (int i = 0; i < deck.deck.Length; i++)
		{
			deck.deck[i].id = i;
		}

		return deck.deck;
	}

	/// <summary>
	/// Unlike LoadDeck(bool) this returns the resource's own cards without cloning and sets no
	/// colour, levelling or shop data, so those lookups fail or fall back on a deck loaded this
	/// way.
	/// </summary>
	public CardData[] LoadDeck(string resourceName)
	{
		DeckData deck = Resources.Load<DeckData>(resourceName);

		for (int i = 0; i < deck.deck.Length; i++)
		{
			deck.deck[i].id = i;
		}

		return deck.deck;
	}

	private HeroeData[] LoadHeroesTestDeck()
	{
		HeroDeck _herosTemp = Resources.Load<HeroDeck>(TestHeroesDeckResourceFilename);
		
		return _herosTemp.heroesDeck;
	}

	/// <summary>
	/// The unassigned list must be rebuilt before AvailableCards, which reads it; clearing
	/// availableCardsCache first forces that rebuild.
	/// </summary>
	public void RecalculateEverything()
	{
		m_unassignedItems = null;
		m_unassignedItems = CalculateAllUnassignedItems();
		availableCardsCache = null;
		if (deck != null)
		{
			availableCardsCache = AvailableCards();
			playersHandCache = PlayerCards();
		}
	}

	// We can generate the subset arrays
	public CardData[] PlayerCards()
	{
		playersHandCache = new CardData[m_playerCardIndices.Length];
		//create array by iterating over indices
		for (int i = 0; i < m_playerCardIndices.Length; i++)
		{
			playersHandCache[i] = deck[m_playerCardIndices[i]];
		}
		return playersHandCache;
	}

	public int[] GetAllSpells()
	{
		if (spellIndices == null) spellIndices = FindIndicesOfAllCardsOfType(CardType.Spell);
		return spellIndices;
	}

	/// <summary>
	/// Returns the first spell of the given type. When none exists it logs an error and returns a
	/// new empty card instead of null.
	/// </summary>
	public SpellCardData GetSpellCard(SpellType _type)
	{
		for (int i = 0; i < deck.Length; i++)
		{

			if (deck[i].type == CardType.Spell)
			{
				SpellCardData _spellCard = deck[i] as SpellCardData;
				if (_spellCard.spellType == _type)
				{
					return _spellCard;
				}
			}
		}
		Debug.LogError("Spell requested does not exist! :" + _type);
		return new SpellCardData();
	}

	public int[] GetAllUnits()
	{
		if (unitsIndices == null) unitsIndices = FindIndicesOfAllCardsOfType(CardType.AI);
		return unitsIndices;
	}

	private int[] FindIndicesOfAllCardsOfType(CardType desiredType)
	{
		List<int> indicesOfAllCardsOfType = new List<int>();
		for (int i = 0; i < deck.Length; i++)
		{
			if (deck[i].type == desiredType)
			{
				indicesOfAllCardsOfType.Add(i);
			}
		}
		return indicesOfAllCardsOfType.ToArray();
	}

	public CardData[] AvailableCards()
	{
		if (availableCardsCache == null)
		{
			int[] unassignedItems = GetAllUnassignedItems();
			availableCardsCache = new CardData[unassignedItems.Length];
			//create array by iterating over indices
			for (int i = 0; i < unassignedItems.Length; i++)
			{
				availableCardsCache[i] = deck[unassignedItems[i]];
			}
		}
		return availableCardsCache;
	}

	/// <summary>
	/// Uses -1 for the player, the same value CardIdFromPlayerId(0) gives; unit entries are card
	/// ids, which equal deck positions only when LoadDeck assigned them.
	/// </summary>
	public int[] GetIndicesOfAllEquippedUnitsIncludingPlayer()
	{
		List<int> list_indicesOfAllEquippedUnits = new List<int>();
		list_indicesOfAllEquippedUnits.Add(-1); //negative one is the player
		CardData[] playerCards = PlayerCards();
		for (int i = 0; i < playerCards.Length; i++)
		{
			if (playerCards[i].type == CardType.AI)
			{
				list_indicesOfAllEquippedUnits.Add(playerCards[i].id);
			}
		}
		return list_indicesOfAllEquippedUnits.ToArray();
	}

	public int[] GetIndicesOfAllEquippedUnitsWithoutPlayer()
	{
		List<int> list_indicesOfAllEquippedUnits = new List<int>();
		CardData[] playerCards = PlayerCards();
		for (int i = 0; i < playerCards.Length; i++)
		{
			if (playerCards[i].type == CardType.AI)
			{
				list_indicesOfAllEquippedUnits.Add(playerCards[i].id);
			}
		}
		return list_indicesOfAllEquippedUnits.ToArray();
	}

	public string NameForCard(int cardId)
	{
		if (cardId < 0)
		{
			return string.Format("Player id# {0}", PlayerIdFromCardId(cardId));
		}
		else if (cardId >= deck.Length)
		{
			return string.Format("Out of bounds card id# {0}", cardId);
		}
		return deck[cardId].name;
	}

	/// <summary>
	/// Maps negative card ids to players and back: -1 is player 0 and -2 is player 1. The mapping
	/// is its own inverse.
	/// </summary>
	public static int PlayerIdFromCardId(int cardId)
	{
		return -cardId - 1;
	}

	public static int CardIdFromPlayerId(int playerId)
	{
		return -playerId - 1;
	}
}
