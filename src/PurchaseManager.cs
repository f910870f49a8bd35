/*
 * Tracks whether the one DLC product is owned by combining a locally saved purchase record with an
 * asynchronous remote check started through UnisdkManager. Start loads the record. FullQuery, run
 * as a coroutine, starts a timer coroutine and the remote check. It then yields each frame until
 * the check returns, a purchase is known, or FullQueryTimeBound seconds pass, and reports TRUE,
 * TIME_OUT or FALSE. Results arrive through the public UdidQueryCallback. A TRUE from either
 * source is written to the save record, and a second FullQuery started during a running one waits
 * on the same shared state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class PurchaseManager : MonoBehaviour {
    // 对应的产品ID的代码
    static public readonly string ProductId = "pmyume.nadlc1";
    // 双重查询的枚举类
    public enum QueryResult{
        NO_QUERY,//尚未查询
        TIME_OUT,//查询超时
        FALSE,//明确未购买
        TRUE,//明确已购买
    }
    // 单次查询异步请求的状态
    private enum AsyncQueryState{
        /// <summary>
        /// Numbering starts at 1, so before Start runs the field holds 0, which matches no member.
        /// </summary>
        NO_QUERY = 1,//尚未查询
        WAIT_RETURN,//等待UDID查询结果
        AFTER_RETURN,//UDID查询结果已返回
        NO_RETURN,//UDID查询结果在时限之外才返回
    }
    // 全局单例变量
    private static PurchaseManager _instance = null;
    // 双重查询FAST的状态变量
    private bool _saveQueryRes = false;//本地的存档是否明确说明购买过
    // 双重查询ASYNC的状态变量
    private QueryResult _udidQueryRes;
    /// <summary>
    /// Moves from NO_QUERY to WAIT_RETURN in UpdateUdidQuery, then to AFTER_RETURN in
    /// UdidQueryCallback, or to NO_RETURN when the timer expires while still waiting.
    /// </summary>
    private AsyncQueryState _udidQueryState;
    // 双重查询的状态变量
    private bool _isOnFullQuery = false;//如果正在查询
    private bool _isFullQueryTimeOut = false;//如果本次查询已经超时
    /// <summary>
    /// A timer acts only if this still equals the id it captured, so an old timer cannot mark a
    /// later query as timed out.
    /// </summary>
    private int _timerId = 0;//每次查询不同的局部计时器id
    
    [SerializeField]
    private float FullQueryTimeBound = 10.0f;//默认10秒
    // 单例提供
    public static PurchaseManager Instatnce {
        get{
            if (_instance == null) {
                // This getter only searches the scene and never creates a component, so it returns
                // null when none is loaded.
                _instance = FindObjectOfType<PurchaseManager>();
            }
            return _instance;
        }
    }
    private void Awake() {
        // The first instance wins; a duplicate from a later scene destroys its whole GameObject
        // and returns before DontDestroyOnLoad.
        if (_instance != null && _instance != this) {
            Destroy (gameObject);
            return;
        } else {
            _instance = this;
        }
        DontDestroyOnLoad (gameObject);//不要销毁我(上一个场景)
    }
    // 本地存储是否购买的计算接口
    private bool SaveQueryRes
    {
        get{ return _saveQueryRes; }
    }
    // UDID的查询结果计算接口
    private QueryResult UdidQueryRes
    {
        get{ return _udidQueryRes; }
        set{ 
            // Once TRUE, later writes are ignored, so a late TIME_OUT from the timer or a FALSE
            // from a repeated check cannot undo a known purchase.
            if(_udidQueryRes != QueryResult.TRUE)
                _udidQueryRes = value; 
        }
    }
    //fast快速查询接口
    public bool FastQueryRes
    {
        // Reads only the local state and does no remote check; it is true when the loaded record
        // was any non-empty string or a purchase was found this session.
        get{ return SaveQueryRes; }
    }
    //full完整查询接口 使用方式：StartCoroutine(FullQuery(),“传入回调函数名称”)
    public IEnumerator FullQuery(Action<QueryResult> callback)
    {
        //默认回调
        if(callback == null)
            callback += QueryDefaultCallback;
        //总回调
        callback += QueryFinishCallback;
        //如果已经在查询之中
        if(_isOnFullQuery)
        {
            // A second caller starts no timer or check of its own; it waits on the running query's
            // shared flags and leaves _isOnFullQuery for that query to clear.
            while (!AsyncQueryAllReturn && !AsyncQueryGetTrue && !_isFullQueryTimeOut)//如果不成功、未到时限且未全返回，则挂起
            {
                yield return null;
            }
            UpdateSaveQuery();
            if (AsyncQueryGetTrue)//如果成功
            {
                callback(QueryResult.TRUE);
            }else if (AsyncQueryTimeOut)//如果失败且超时
            {
                callback(QueryResult.TIME_OUT);
            }
            else//失败
            {
                callback(QueryResult.FALSE);
            }
            yield break;
        }
        //如果开始正式查询
        _isOnFullQuery = true; //正式确定开始查询.Start Query.
        StartCoroutine(SetFullQueryTimer());//设置完整查询的全局计时器
        //本地存档：如果之前成功
        if (AsyncQueryGetTrue)
        {
            UpdateSaveQuery();
            callback(QueryResult.TRUE);
            _isOnFullQuery = false;//正式结束查询.End Query.
            yield break;
        }

        // Skipped when a check is already waiting or already returned TRUE.
        UpdateUdidQuery();

        //等待异步查询返回
        while (!AsyncQueryAllReturn && !AsyncQueryGetTrue && !_isFullQueryTimeOut)//如果不成功、未到时限且未全返回，则挂起
        {
            yield return null;
        }
        //更新存档查询，并判定回调
        UpdateSaveQuery();

        //如果成功
        if (AsyncQueryGetTrue)
        {
            callback(QueryResult.TRUE);
        }
        //如果超时
        else if (AsyncQueryTimeOut)
        {
            callback(QueryResult.TIME_OUT);
        }
        //如果全返回，剩余只有禁止聚合，返回本地失败
        else
        {
            // Reached when the check returned within the time bound with a non-TRUE result, for
            // example FALSE.
            callback(QueryResult.FALSE);
        }
        // Invalidates this query's timer so that, firing later, it cannot set the timeout flag.
        _timerId++;//使原有计时器ID失效
        _isOnFullQuery = false;//正式结束查询.End Query.
    }
    //默认回调函数
    void QueryDefaultCallback(QueryResult res)
    {
        // Maps TIME_OUT to -1, FALSE to 0 and TRUE to 1; NO_QUERY leaves DLCPurchased unchanged.
        switch (res)
        {
            case QueryResult.TIME_OUT:
                NewGameManager.instance.DLCPurchased = -1;
                break;
            case QueryResult.FALSE:
                NewGameManager.instance.DLCPurchased = 0;
                break;
            case QueryResult.TRUE:
                NewGameManager.instance.DLCPurchased = 1;
                break;
        }
    }
    //全局总回调函数
    void QueryFinishCallback(QueryResult res)
    {
        // FullQuery appends this to every callback chain, so it runs after the caller's or the
        // default callback for each reported result.
        ARManager.Instance._superPurchaseNoPause = false;
    }
    //设置完整查询的全局计时器
    IEnumerator SetFullQueryTimer()
    {
        int localTimerId = ++_timerId;
        _isFullQueryTimeOut = false;
        yield return new WaitForSeconds(FullQueryTimeBound);
        //如果时限到了，且仍然是同一次查询
        if (localTimerId == _timerId)
        {
            _isFullQueryTimeOut = true;
            // Acts only while the check is still waiting, so a result that already arrived is
            // kept.
            if(_udidQueryState == AsyncQueryState.WAIT_RETURN)
            {
                _udidQueryState = AsyncQueryState.NO_RETURN;//超时则认为未返回，设置UDID查询结果为超时无返回
                UdidQueryRes = QueryResult.TIME_OUT;//置UDID查询结果为超时无返回
            }
        }
    }
    // 异步查询计算接口
    private bool AsyncQueryAllReturn
    {
        // NO_RETURN does not count as returned; a timed-out check is seen instead through the
        // timeout flags.
        get { return _udidQueryState == AsyncQueryState.AFTER_RETURN; }
    }
    private bool AsyncQueryGetTrue
    {
        get { return UdidQueryRes == QueryResult.TRUE || SaveQueryRes; }
    }
    private bool AsyncQueryTimeOut
    {
        get { return _isFullQueryTimeOut || UdidQueryRes == QueryResult.TIME_OUT; }
    }

    // 1个查询函数
    private void UpdateAppidQuery()
    {
    }
    // 1个回调函数
    public void AppidQueryCallback(QueryResult res)
    {
    }
    // 2个查询函数
    private void UpdateUdidQuery()
    {
        //如果已经查询过，直接使用之前的结果
        if(UdidQueryRes == QueryResult.TRUE || _udidQueryState == AsyncQueryState.WAIT_RETURN)
        {
            return;
        }
        StartCoroutine(UnisdkManager.Instance.getPurchased(string.Empty));//开始查询
        _udidQueryState = AsyncQueryState.WAIT_RETURN;//状态设为->等待UDID查询结果
    }
    // 3个回调函数
    public void UdidQueryCallback(QueryResult res)
    {
        // This also overwrites NO_RETURN, so an answer that arrives after the timeout is still
        // kept for the next FullQuery.
        _udidQueryState = AsyncQueryState.AFTER_RETURN;//状态设为->已返回
        UdidQueryRes = res;
    }
    // 01对应的计算接口
    private void UpdateSaveQuery()
    {
        //如果之前本地存档购买，则无需查询
        if (_saveQueryRes)
        {
            return;
        }
        //查询本地存档
        if (AsyncQueryGetTrue)
        {
            _saveQueryRes = true;
            SaveLoadManager.Instance.PurchaseRecord.Save(ProductId);
        }
    }
    //DLC购买成功回调：
    public void BuyDlcSucCallback()
    {
        // Marks ownership and saves it immediately, without waiting for a FullQuery.
        _saveQueryRes = true;
        SaveLoadManager.Instance.PurchaseRecord.Save(ProductId);
    }



    // Use this for initialization
    void Start () {
        //从本地存储中获取存档
        _saveQueryRes = SaveLoadManager.Instance.PurchaseRecord.Load() != string.Empty;
        // Resets the remote-check state on each run; only the saved record carries over between
        // launches.
        _udidQueryRes = QueryResult.NO_QUERY;
        _udidQueryState = AsyncQueryState.NO_QUERY;
        _isOnFullQuery = false;
        _isFullQueryTimeOut = false;
        _timerId = 0;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
