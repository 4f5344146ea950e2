/*
 * Builds the race title from the current race program: race name, course name, ground and in/out
 * type, then the distance in metres, scaled to fit the text object; an unknown race ID leaves the
 * title empty.
 */
using System;
using System.Text;


[Serializable()]
public class raceTitlePanel
{
	public SpriteText	titleScript;
	
	public void setUp( )
	{
		GameContext _instance = GameContext.instance;

		DOCMParam.RaceProgram _info;
		if ( _instance.mRaceParam.TryGetRaceProgram( _instance.mCurrRaceProgram.mRaceID, out _info ) )
		{
			// The shared builder from getTempStrBuilder is filled and read within this block; e.g.
			// a distance of 1600 ends the line with " 1600m".
			StringBuilder _builder = GameStatic.getTempStrBuilder();
			_instance.getRaceNameString( _builder );
			_builder.Append( " " );
	
			_builder.Append( _info.mCourseName );
			_builder.Append( " " );
			_builder.Append( DOCMStringUtil.getGroundTypeStr( _info.mGroundType, (int)_info.mCourseID ) );
			_builder.AppendFormat( "{0}", DOCMStringUtil.getInOutTypeStr( (DOCMParam.INOUT_TYPE)(byte)_info.mInOutType ) );
			
			_builder.Append( " " );
			_builder.AppendFormat( "{0}m", _info.mDistance );
			// The scale is applied to the title object before the same string is assigned as its
			// text.
			DOCMStringUtil.raceNameAutoScaleEx( _builder.ToString(), titleScript.gameObject, 32, 1.0f );
			titleScript.Text = _builder.ToString( );
		}
		else
		{
			titleScript.Text = string.Empty;
		}
	}
}
