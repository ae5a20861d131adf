/*
 * Dish sprite on a locator slot. Reserving the slot for a character picks a random unlocked food
 * sprite and shows it only with a configured percentage chance. Releasing the slot hides the
 * sprite and frees it.
 */
using UnityEngine;

[RequireComponent(typeof (BoxCollider), typeof(SpriteRenderer))]
public class ItemDishLocator : MonoBehaviour
{
	private CharacterControl _character;
	private SpriteRenderer _spriteRenderer;
	private FoodManager _foodManager;
	
	int _layerId = -1;

	private void Awake()
	{
		_spriteRenderer = GetComponent<SpriteRenderer>();
		_foodManager = FluxCore.SingletonComponent<FoodManager>.Instance;
		_spriteRenderer.sortingOrder = 100;
		_spriteRenderer.enabled = false;
		// Awake reads _layerId, so SetLayer has to be called before Awake runs for the layer to
		// apply. The default -1, or zero, keeps the renderer's own layer.
		if (_layerId > 0)
		{
			_spriteRenderer.sortingLayerID = _layerId;
		}
	}
	public void SetLayer(int layerId)
	{
		_layerId = layerId;
	}

	public bool IsReserved()
	{
		return _character != null;
	}

	public void Reserve(CharacterControl character)
	{
		_spriteRenderer.sprite = _foodManager.GetRandomUnlockedFoodSprite();
		// The integer Random.Range excludes 99, so it yields 0 to 98. With the default of 55,
		// values 0 to 54 show the dish, which is 55 of 99 draws.
		_spriteRenderer.enabled = Random.Range(0, 99) < FluxCore.SingletonComponent<GameConfigurationManager>.Instance.GetIntConfiguration("Customer.PlaceDishPercentage", 55);
		_character = character;
	}

	public void Relase()
	{
		_spriteRenderer.enabled = false;
		_character = null;
	}
}
