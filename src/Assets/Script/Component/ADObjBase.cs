// 廣告物件 (ADAndroidObj, ADiOSObj), CADAndroid 經由它開關廣告
public interface ADObjBase
{
    bool NeedInitial { get; set; }
    bool debug { get; set; }
    void Deinit();
    void Enable(bool bShow, int type);
}
