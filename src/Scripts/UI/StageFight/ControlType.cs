// 操作方式 (gameinfo.ControlType): 0 = "type_a" 分開的前後 / 上下換行按鈕, 1 = "type_b" 一體按鍵
public enum ControlType
{
    Sideways = 0,
}
