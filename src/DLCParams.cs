using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries the RunLoader settings to the loader on the same object. The loader reads them once in
/// its Start.
/// </summary>
public class DLCParams : MonoBehaviour
{
    public Dictionary<string, string> loaderParams = new Dictionary<string, string>();
    public float waitAfterWWWerror = 5.0f;  // 오류(에러)후 대기 시간  => 다시 로딩 실행함
    public int maxRetryLoadCount = 5; // 최대 로딩 반복 횟수
    public float waitAfterComplete; // 작업 완료 후 시간 지연 객체 삭제
    public float waitBeforeComplete;  // 로딩후 AfterLoadingPackage 메소드 호출 대기 시간
    public float waitBetweenRequest;  // 로딩 명령 요청의 대기 시간
}
