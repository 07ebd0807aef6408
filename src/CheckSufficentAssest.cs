/*
 * Pulses an Animation on a lives, coins or powerups indicator while that asset is empty, and stops
 * it once the asset is positive. On enable, an empty asset has its pulse stopped and its scale
 * reset if the matching manager's fromField flag is set. If that flag is not set, the pulse plays
 * when that manager's canPulse allows it. The flag is cleared afterwards in every case. Update
 * runs every frame and stops the animation as soon as the watched balance rises above zero.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;

public class CheckSufficentAssest : MonoBehaviour {

	/// <summary>
	/// Chooses which manager and balance both OnEnable and Update read.
	/// </summary>
	public assestSection assetType;
	Animation anim;

	public enum assestSection
	{
		Lives,
		Coins,
		Powerups
	}
	
	void Awake()
	{
		anim = gameObject.GetComponent<Animation>();
	}
	
	void OnEnable()
	{
		switch(assetType)
		{
			
		case assestSection.Lives :
			if(LifeManager.Instance.currentLifeCount == 0)
			{
				if(LifeManager.Instance.fromFieldliveButton)
				{

					anim.Stop();
					// Stopping can leave the object mid-pulse, so its scale is reset to 1.
					gameObject.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
					LifeManager.Instance.fromFieldliveButton = false;
				}
				else
				{
					LifeManager.Instance.fromFieldliveButton = false;
					if(LifeManager.Instance.canPulse)
					{
						anim.Play();
					}
				}
			}
			LifeManager.Instance.fromFieldliveButton = false;
			break;
			
		case assestSection.Coins :
			if(StoreManager.instance.GetDiamondsCount() == 0)
			{

				if(StoreManager.instance.fromFieldCoinButton)
				{
					anim.Stop();
					gameObject.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
					StoreManager.instance.fromFieldCoinButton = false;
				}
				else
				{

					StoreManager.instance.fromFieldCoinButton = false;
					if(StoreManager.instance.canPulse)
					{
						anim.Play();
					}
				}
			}
			StoreManager.instance.fromFieldCoinButton = false;
			break;
		case assestSection.Powerups :
			// Here the powerups count as empty when these four balances are all zero.
			if(StoreManager.instance.GetBalance("cut") == 0 && StoreManager.instance.GetBalance("colorFlip") == 0 && StoreManager.instance.GetBalance("shake") == 0 && StoreManager.instance.GetBalance("freeBomb") == 0)
			{
				if(BoosterManager.instance.fromFieldPowerButton)
				{
					anim.Stop();
					gameObject.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
					BoosterManager.instance.fromFieldPowerButton = false;
				}
				else
				{
					
					BoosterManager.instance.fromFieldPowerButton = false;
					if(BoosterManager.instance.canPulse)
					{
						anim.Play();
					}
				}
			}
			BoosterManager.instance.fromFieldPowerButton = false;
			break;
		}
	}
	
	
	void Update()
	{
		switch(assetType)
		{
			
		case assestSection.Lives :
			
			if(LifeManager.Instance.currentLifeCount > 0)
			{
				
				anim.Stop();
			}
			
			break;
			
		case assestSection.Coins :
			
			if(StoreManager.instance.GetDiamondsCount() > 0)
			{
				anim.Stop();
			}
			
			break;
			
		case assestSection.Powerups :
			
			// Any one of these seven balances above zero stops the pulse.
			if(StoreManager.instance.GetBalance("cut") > 0 || StoreManager.instance.GetBalance("colorchanger") > 0 || StoreManager.instance.GetBalance("switch") > 0 || StoreManager.instance.GetBalance("finger") > 0 || StoreManager.instance.GetBalance("colorFlip") > 0 || StoreManager.instance.GetBalance("shake") > 0 || StoreManager.instance.GetBalance("freeBomb") > 0  )
			{
				anim.Stop();
			}
			break;
			
		}
	}
}
