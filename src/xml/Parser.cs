/*
 * Returns the text that lies between the first match of an opening tag and the next closing tag,
 * but only when that closing tag's name matches; otherwise it returns null.
 */
using System;

namespace xml {
public class Parser {

    /// <summary>
    /// XMLテキストから文字列を検索して取得
    /// </summary>
    static public string findContent( string xmlText, string tag )
    {
        if( string.IsNullOrEmpty( xmlText ) || string.IsNullOrEmpty( tag ) ) return null;
        // The tag must include its brackets, as in "<id>", because the name compared is tag.Length
        // - 2 characters long.
        if( tag.Length <= 2 ) return null;
        
        int tagIndex = xmlText.IndexOf( tag, 0 );
        if( tagIndex < 0 ) return null;

        tagIndex += tag.Length;

        int start = tagIndex;
        // A '<' not followed by '/' is skipped, so the first closing tag found decides the result.
        for( int c = tagIndex; c < xmlText.Length; c++ )
        {
            if( xmlText[ c ] == '<' )
            {
                // cut
                int len = ( c - start );
                // terminator
                int pos = c + 1;
                // A '<' in the last two characters gives null.
                if( xmlText.Length - 1 <= pos )
                {
                    // end
                    return null; // error out
                }
                else
                if( xmlText[ pos ] == '/' )
                {
                    // 比較
                    if( 0 == String.Compare( xmlText, pos + 1, tag, 1, tag.Length - 2, true ) )
                    {
                        // found
                        return xmlText.Substring( start, len );
                    }
                    else
                    {
                        // out
                        return null;
                    }
                }
            }
        }

        return null;
    }
}
}
