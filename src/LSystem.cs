/*
 * Rewrites a character list n times: each pass feeds every character to the expansion delegate and
 * concatenates its outputs into the next generation, which calc stores for Sequence.
 */
using System.Collections.Generic;

public class LSystem {

    public delegate void ExpandFunc( List<char> dst, char character);

    public LSystem() {

  
    }


    List<char> sequence_;

    public List<char> Sequence {
        get { return sequence_; }
    }

    List<char> work_ = new List<char>();

    public void calc( int n, List<char> initialState, LSystem.ExpandFunc expandFunc ) {

        sequence_ = internalCalc(n, initialState, expandFunc);
    }


    List<char> internalCalc( int n, List<char> sequence, LSystem.ExpandFunc expandFunc ) {
    
        // With n zero or negative the caller's own list is returned and stored, not a copy.
        if( n <= 0 ) {

            return sequence;
        }

        List<char> nextSequence = new List<char>();

        for( int i = 0; i < sequence.Count; ++i ) {

            work_.Clear();
            expandFunc( work_, sequence[i] );

            nextSequence.AddRange(work_);
        }

        return internalCalc(n - 1, nextSequence, expandFunc);
    }

}
