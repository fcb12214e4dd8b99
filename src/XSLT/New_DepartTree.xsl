<?xml version="1.0" encoding="utf-8"?>
<!-- 选人控件高级模式：部门树，点击部门在“待选用户”中列出其用户 -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="no" />
  <xsl:template match="/tree">
    <div id="__$userPickerDivId$__" class="pickerTree">
      <xsl:apply-templates select="folder" />
    </div>
  </xsl:template>
  <xsl:template match="folder">
    <div class="treeFolder">
      <span class="treeFolderName" dpid="{@id}" onclick="javascript:userpicker.showDepartUsers(this)"><xsl:value-of select="@name" /></span>
      <div class="treeChildren">
        <xsl:apply-templates select="folder" />
      </div>
    </div>
  </xsl:template>
</xsl:stylesheet>
