/*
 * Builds or refreshes 50 level buttons each time the object is enabled, reusing children found by
 * name and creating missing ones from a prefab. Each button gets its 1-based level number and the
 * stored completion data for its index. Selections flow through HandleLevelSelected, which stores
 * the level in GlobalGameManager.StartLevel and re-raises it through OnLevelSelected.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectEvent : UnityEngine.Events.UnityEvent<int>
{
}

public partial class LevelSelect : MonoBehaviour
{
    private static int MAX_LEVELS = 50;

    [SerializeField]
    private GameObject LevelSelectButtonPrefab;

    [SerializeField]
    private Transform ButtonContentContainer;

    public LevelSelectEvent OnLevelSelected = new LevelSelectEvent();

    private void OnEnable()
    {
        LoadButtons();
    }

    public void LoadButtons()
    {
        var maxGameLevels = GlobalGameManager.GetGameLevelCount();
        var timesManager = GlobalGameManager.Instance.TimesManager;
        bool sawGap = false;

        for ( int i = 0; i < MAX_LEVELS; i++ )
        {
            // The name is the lookup key, so re-enabling reuses existing buttons instead of adding
            // duplicates.
            var itemName = "SelectLevel_" + i;
            GameObject go;
            var item = ButtonContentContainer.Find( itemName );
            if ( item != null )
            {
                go = item.gameObject;
            }
            else
            {
                go = Instantiate<GameObject>( LevelSelectButtonPrefab );
                go.name = itemName;
            }

            var button = go.GetComponent<LevelSelectButton>();
            if ( button != null )
            {
                var levelData = timesManager.GetCompleteDataItem( i );
                // Only the first index without data, and below the game's level count, gets a
                // fresh empty LevelCompleteData. Example: with data for 0 and 1 and 10 levels,
                // index 2 gets empty data and indices 3 to 49 get null.
                if ( levelData == null && i < maxGameLevels && sawGap == false )
                {
                    levelData = new LevelCompleteData();
                    sawGap = true;
                }

                button.SetLevelData( i + 1, levelData );

                // Parenting and the listener are set only on newly created buttons, so repeated
                // enables do not stack listeners.
                if ( item == null )
                {
                    go.transform.SetParent( ButtonContentContainer );
                    go.transform.localScale = Vector3.one;

                    button.OnLevelSelected.AddListener( HandleLevelSelected );
                }


            }
        }
    }

    public void HandleLevelSelected( int level )
    {
        GlobalGameManager.StartLevel = level;
        Debug.Log( "Level " + level );
        OnLevelSelected.Invoke( level );
    }

}
