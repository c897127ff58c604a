DRGEO 1
# Drawing of the cut tool SQ-10 of the cut library (CutTools.csv), centred at the origin.
UNIT mm
CONTOUR OUTER
LINE -5 -5 5 -5
LINE 5 -5 5 5
LINE 5 5 -5 5
LINE -5 5 -5 -5
