DRGEO 1
# Drawing of the cut tool RE-20x5 of the cut library (CutTools.csv), centred at the origin.
UNIT mm
CONTOUR OUTER
LINE -10 -2.5 10 -2.5
LINE 10 -2.5 10 2.5
LINE 10 2.5 -10 2.5
LINE -10 2.5 -10 -2.5
