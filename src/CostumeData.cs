/*
 * One hero's saved progress on one costume; RemainCount returns total pieces minus consumed
 * pieces, reading the total from the costume resource when given kInvalidValue.
 */
using UnityEngine;

[System.Serializable]
public class CostumeData {
    public int _costumeId;
    public int _pieceCnt;
    public bool _owned;
    public int _lv;
    public int _consumedPieceCnt;

    public CostumeData() {
    }

    public int RemainCount( int totalPieceCount = -1 ) {
        if ( totalPieceCount == ConstHelper.kInvalidValue ) {
            Res.Costume resData = ResourceMgr.Instance.costumeLoader.GetData( _costumeId );
            totalPieceCount = resData.PieceCount;
        }

        int remainCnt = totalPieceCount - _consumedPieceCnt;

        return remainCnt;
    }
}
