namespace Calrebex.Module.AutoUpdate.Core.EventHandler
{
    /// <summary>
    /// 进度数据回调
    /// </summary>
    /// <param name="dataEvent"></param>
    public delegate void ProgressDataCallBack(ProgressDataEvent dataEvent);
}
