DRGEO 1
# Drawing of the cut tool RD-10 of the cut library (CutTools.csv), centred at the origin.
UNIT mm
CONTOUR OUTER
CIRCLE 0 0 5
