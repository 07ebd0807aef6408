using UnityEngine;

public class RecordAssetCount : MonoBehaviour
{
    public int livesCount;
    public int coinCount;
    /// <summary>
    /// True means every listed power-up balance is zero.
    /// </summary>
    public bool powerCount;
    
    void OnEnable()
    {
        livesCount = LifeManager.Instance.currentLifeCount; //updates lives count
        coinCount = StoreManager.instance.GetDiamondsCount(); //updates diamond count
        
        // Worked out again on each enable, so power-ups bought since clear it.
        powerCount = false;
        if(StoreManager.instance.GetBalance("cut")==0 && StoreManager.instance.GetBalance("colorchanger")==0 && StoreManager.instance.GetBalance("switch")==0 &&
                StoreManager.instance.GetBalance("finger")==0 && StoreManager.instance.GetBalance("colorFlip")==0 && StoreManager.instance.GetBalance("shake")==0 &&   
                    StoreManager.instance.GetBalance("freeBomb")==0)
                    
                            {
        powerCount = true; //checks for zero item count on powerups
                            }
    }
    
    void Update()
    {

    }
}
