<?xml version="1.0" encoding="utf-8"?>
<!-- 选人控件普通模式：部门与用户树，用户前有复选框 -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="no" />
  <xsl:template match="/tree">
    <div id="__$userPickerDivId$__" class="pickerTree">
      <xsl:apply-templates select="folder" />
    </div>
  </xsl:template>
  <xsl:template match="folder">
    <div class="treeFolder">
      <span class="treeFolderName" onclick="javascript:picker.toggle(this)"><xsl:value-of select="@name" /></span>
      <div class="treeChildren">
        <xsl:apply-templates select="user" />
        <xsl:apply-templates select="folder" />
      </div>
    </div>
  </xsl:template>
  <xsl:template match="user">
    <div class="treeUser">
      <label><input type="checkbox" value="{@id}" title="{@name}" code="{@code}" loginid="{@loginid}" /><xsl:value-of select="@name" /></label>
    </div>
  </xsl:template>
</xsl:stylesheet>
