/*
 * Three row clips for an objectives table. ObjectifsLine shows a check box with a tick image and a
 * text, ObjectifsScoreLine shows an objective text with three tinted point values, and
 * ObjectifsPointsColumns shows the three column headers. Each Initialize fills named children of
 * m_movieClip and then places the clip. Both line types set y to offsetY plus positionY times
 * spacingY, while the header adds positionY to offsetY directly.
 */
using GameRules;
using pumpkin.geom;
using pumpkin.text;
using pumpkin.display;
using pumpkin.events;
using pumpkin.external;

public class ObjectifsLine : WBMovieClip
{
    public static string m_clipName = "Swf/Ingame/IngameJournalPanel.swf:ObjectifsLine";

    /// <summary>
    /// Reads m_movieClip right away, so the clip must already exist; ObjectifsScoreLine has the
    /// same need, whereas ObjectifsPointsColumns creates its own in the constructor.
    /// </summary>
    public void Initialize(float positionY, string battleName, bool active, UnityEngine.Color color, int positionX, int spacingY, int offsetY, string objectiveText, string objectivePoint, string objectiveSubText)
    {
        ImgContainer picsContainer = new ImgContainer(this.m_movieClip.getChildByName("box") as pumpkin.display.MovieClip, false);
        picsContainer.AddImage(battleName + "/UniSWF/Journal/", "TICK_BOX", true, false, false, new UnityEngine.Color());

        // The tick is tinted with color but shown only when active is true; the box image under it
        // stays visible either way.
        pumpkin.display.MovieClip checkMovie = this.m_movieClip.getChildByName("check") as pumpkin.display.MovieClip;
        picsContainer = new ImgContainer(checkMovie, false);
        checkMovie.colorTransform = color;
        picsContainer.AddImage(battleName + "/UniSWF/Journal/", "TICK_BOX_ON", true, false, false, new UnityEngine.Color());
        checkMovie.visible = active;

        pumpkin.text.TextField textLine = this.m_movieClip.getChildByName("text") as pumpkin.text.TextField;
        
		textLine.text = objectiveText;

        this.m_movieClip.x = positionX;
        // For example, offsetY 115, positionY 2 and spacingY 38 put the line at y = 115 + 76 =
        // 191.
        this.m_movieClip.y = offsetY + (positionY * spacingY);
    }
}
public class ObjectifsScoreLine : WBMovieClip
{
    public static string m_clipName = "Swf/Ingame/IngameJournalPanel.swf:ObjectifsScoreLine";

    public void Initialize(float positionX, float positionY, float spacingY, float offsetY, UnityEngine.Color color, string objectiveText, string pointsTurn, string pointsEnd, string pointsTotal)
    {
        TextField textField;

		// The objective text keeps its clip color; only the three point fields get the color tint.
		textField = this.m_movieClip.getChildByName("text") as TextField;

		textField.text = objectiveText;

		textField = this.m_movieClip.getChildByName("pointsTurn") as TextField;
        textField.text = pointsTurn;
		textField.colorTransform = color;

		textField = this.m_movieClip.getChildByName("pointsEnd") as TextField;
		textField.text = pointsEnd;
		textField.colorTransform = color;

		textField = this.m_movieClip.getChildByName("pointsTotal") as TextField;
		textField.text = pointsTotal;
		textField.colorTransform = color;

        this.m_movieClip.x = positionX;
        this.m_movieClip.y = offsetY + (positionY * spacingY);
    }
}
public class ObjectifsPointsColumns : WBMovieClip
{
	public static string m_objectifsPointsClipName = "Swf/Ingame/IngameJournalPanel.swf:ObjectifsPointsColumns";
	
	public ObjectifsPointsColumns()
	{
		this.CreateBaseClip(ObjectifsPointsColumns.m_objectifsPointsClipName);
	}
	
	public void Initialize(float positionX, float positionY, float offsetY, string turnColumn, string endColumn, string wonColumn)
	{
		TextField textField;
		
		textField = this.m_movieClip.getChildByName("pointsByTurn") as TextField;
		textField.text = turnColumn;
		
		textField = this.m_movieClip.getChildByName("pointsEnd") as TextField;
		textField.text = endColumn;
		
		textField = this.m_movieClip.getChildByName("pointsWon") as TextField;
		textField.text = wonColumn;
		
		this.m_movieClip.x = positionX;
		// Unlike the two line types, positionY is not multiplied by a spacing here, so offsetY 115
		// and positionY 10 give y = 125.
		this.m_movieClip.y = offsetY + positionY;
	}
}
