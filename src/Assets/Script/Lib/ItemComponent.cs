using UnityEngine;

// 掉落獎勵物件: 被玩家點到撿起時消失 (獎勵效果由 CGameStage.OnPickReward 處理)
public class ItemComponent : MonoBehaviour
{
    public void OnTriggerEnter()
    {
        Destroy(gameObject);
    }
}
